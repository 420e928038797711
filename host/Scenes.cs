// The scenes, built in code as the editor would hold them: each behaviour on its object with the
// fields the inspector sets. Plain fields get a blank child named after the field (Fill); explicit
// code stands only where a script needs a particular component, child or prefab.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Scenes
    {
        public static void Build(int index)
        {
            switch (index)
            {
                case GameScenes.SCN_MAIN: BuildMain(); break;
                default: Debug.LogError("No scene " + index); break;
            }
        }

        /// <summary>A new object under parent (a root when null) with the given components.</summary>
        public static GameObject Node(string name, Transform parent, params Type[] types)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Type t in types) go.AddComponent(t);
            return go;
        }

        public static T Add<T>(string name, Transform parent) where T : Component
        {
            return Node(name, parent, typeof(T)).GetComponent<T>();
        }

        public static Text Label(string name, Transform parent, string text)
        {
            Text label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        /// <summary>Fills every serialized field still unset: a blank child named after the field holding
        /// the field's component (itself filled in turn), or a blank sprite.</summary>
        public static void Fill(Component c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly == typeof(GameMonoBehaviour).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    object value = f.GetValue(c);
                    if (value is UnityEngine.Object && (UnityEngine.Object)value) continue;
                    if (f.FieldType == typeof(Sprite)) f.SetValue(c, new Sprite { name = f.Name });
                    else if (f.FieldType == typeof(GameObject)) f.SetValue(c, Node(f.Name, c.transform));
                    else if (f.FieldType == typeof(Transform) || f.FieldType == typeof(RectTransform)) f.SetValue(c, Node(f.Name, c.transform).transform);
                    else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                    {
                        Component child = Node(f.Name, c.transform, f.FieldType).GetComponent(f.FieldType);
                        f.SetValue(c, child);
                        if (child is MonoBehaviour) Fill(child);
                    }
                }
        }

        /// <summary>A button whose click calls a method of a component or a GameObject, as wired in the editor.</summary>
        public static Button Wire(string name, Transform parent, UnityEngine.Object target, string method, object argument = null)
        {
            Button b = Add<Button>(name, parent);
            b.onClick.AddPersistentListener(target, method, argument);
            return b;
        }

        /// <summary>Scene 0: the connecting overlay, the login form with sign up and forgot password, the version label.</summary>
        static void BuildMain()
        {
            GameObject root = Node("Main", null, typeof(Canvas));
            root.SetActive(false);
            Main main = root.AddComponent<Main>();
            root.AddComponent<GameSounds>();

            main.connectObj = Node("Connecting", root.transform);
            Label("ConnectingTxt", Node("GifBg", main.connectObj.transform).transform, "Connecting...");

            Login login = Add<Login>("LoginForm", root.transform);
            main.loginFrmObj = login.gameObject;
            login.loginResponseContainer = Node("loginResponseContainer", login.transform);
            login.loginResponseTxt = Add<Text>("loginResponseTxt", login.loginResponseContainer.transform);

            Signup signup = Add<Signup>("Signup", login.transform);
            signup.signupContainer = signup.gameObject;
            signup.signupResponseContainer = Node("signupResponseContainer", signup.transform);
            signup.signupResponseTxt = Add<Text>("signupResponseTxt", signup.signupResponseContainer.transform);
            Fill(signup);
            login.signupContainer = signup.gameObject;
            login.signupCloseBtn = signup.signupCloseBtn;

            ForgotPassword forgot = Add<ForgotPassword>("ForgotPassword", login.transform);
            forgot.container = forgot.gameObject;
            Fill(forgot);
            Wire("forgotPasswordBtn", login.transform, forgot.gameObject, "SetActive", true);
            Fill(login);

            Fill(Add<GameVersion>("Version", root.transform));
            root.SetActive(true);
        }
    }
}
