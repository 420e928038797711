// Stand-in for the Unity engine (not rebuilt): the frame loop, the lifecycle messages, coroutines,
// destruction and scene loading. The host calls EngineLoop.Frame about 30 times a second.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int pendingScene = -1;

        /// <summary>Builds the objects of a scene; set by the host.</summary>
        public static Action<int> sceneBuilder;

        public static IEnumerable<GameObject> Roots { get { return roots.ToList(); } }

        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject root in roots.ToList())
            {
                yield return root;
                foreach (GameObject go in Descendants(root)) yield return go;
            }
        }

        internal static IEnumerable<GameObject> Descendants(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList())
            {
                yield return child.gameObject;
                foreach (GameObject d in Descendants(child.gameObject)) yield return d;
            }
        }

        static IEnumerable<GameObject> ChildrenFirst(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject d in ChildrenFirst(child.gameObject)) yield return d;
            yield return go;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message method; an exception is logged and the frame goes on, as in Unity.</summary>
        internal static object Message(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return null;
        }

        internal static void Activate(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Message(b, "Awake", null);
            }
            if (b.enabledFlag && !b.destroyed && b.owner.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            if (b.onEnableCalled) return;
            b.onEnableCalled = true;
            Message(b, "OnEnable", null);
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.onEnableCalled) return;
            b.onEnableCalled = false;
            MonoBehaviour mb = b as MonoBehaviour;
            // Coroutines stop here even when only enabled is set false; Unity stops them when the
            // object is deactivated or destroyed, not when the script is disabled.
            if (mb != null) mb.StopAllCoroutines();
            Message(b, "OnDisable", null);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            // Children wake before their parents, as the game's prefabs expect (a table's parts are
            // ready when the table wakes).
            foreach (GameObject o in ChildrenFirst(go).ToList())
            {
                if (active != o.activeInHierarchy) continue;
                foreach (Behaviour b in o.components.OfType<Behaviour>().ToList())
                {
                    if (active) Activate(b);
                    else Disable(b);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float when)
        {
            toDestroy.Add(new KeyValuePair<Object, float>(obj, when));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = obj as Component;
                if (c == null) { obj.destroyed = true; return; }
                DestroyComponent(c);
                c.owner.components.Remove(c);
                return;
            }
            if (go.activeInHierarchy) go.SetActive(false);
            foreach (GameObject child in go.transform.children.Select(t => t.gameObject).ToList()) DestroyNow(child);
            foreach (Component c in go.components.ToList()) DestroyComponent(c);
            go.transform.SetParent(null);
            roots.Remove(go);
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                Disable(b);
                if (b.awoken) Message(b, "OnDestroy", null);
            }
            c.destroyed = true;
        }

        /// <summary>Scene change at the end of the frame, as SceneManager.LoadScene does.</summary>
        internal static void RequestScene(int index) { pendingScene = index; }

        public static void LoadSceneNow(int index)
        {
            foreach (GameObject root in roots.ToList()) if (!root.keep) DestroyNow(root);
            if (sceneBuilder != null) sceneBuilder(index);
        }

        /// <summary>Ends the game as quitting would: every object is destroyed, kept ones too.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToList()) DestroyNow(root);
            toDestroy.Clear();
            pendingScene = -1;
        }

        static IEnumerable<Behaviour> LiveBehaviours()
        {
            return AllObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Behaviour>().ToList())
                .Where(b => b.enabledFlag && b.awoken && !b.destroyed).ToList();
        }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, coroutines, LateUpdate, then destruction and scene loading.</summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            List<Behaviour> live = LiveBehaviours().ToList();
            foreach (Behaviour b in live)
            {
                if (b.started || b.destroyed) continue;
                b.started = true;
                // A Start that returns IEnumerator is not run as a coroutine here, unlike Unity.
                Message(b, "Start", null);
            }
            // FixedUpdate runs exactly once per frame whatever deltaTime is; Unity runs it on a
            // fixed timestep, so zero or several times a frame.
            foreach (string step in new[] { "FixedUpdate", "Update" })
                foreach (Behaviour b in LiveBehaviours())
                    if (b.isActiveAndEnabled) Message(b, step, null);
            foreach (MonoBehaviour mb in LiveBehaviours().OfType<MonoBehaviour>())
                foreach (Coroutine c in mb.coroutines.ToList())
                    if (mb.isActiveAndEnabled && !c.done && c.Ready()) c.Step();
            // OnGUI is called once per frame here; Unity calls it once per GUI event, often
            // several times a frame.
            foreach (string step in new[] { "LateUpdate", "OnGUI" })
                foreach (Behaviour b in LiveBehaviours())
                    if (b.isActiveAndEnabled) Message(b, step, null);
            foreach (KeyValuePair<Object, float> entry in toDestroy.Where(e => e.Value <= Time.time).ToList())
            {
                toDestroy.Remove(entry);
                DestroyNow(entry.Key);
            }
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadSceneNow(index);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: a stack of enumerators, waiting on what the top one yielded.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float resumeAt;
        int steppedFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (steppedFrame == Time.frameCount) return false;
            if (waitingOn is WaitForSeconds) return Time.time >= resumeAt;
            if (waitingOn is Coroutine) return ((Coroutine)waitingOn).done;
            if (waitingOn is WWW) return ((WWW)waitingOn).isDone;
            return true;
        }

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                waitingOn = top.Current;
                if (waitingOn is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)waitingOn).seconds;
                if (waitingOn is IEnumerator) { stack.Push((IEnumerator)waitingOn); continue; }
                return;
            }
        }
    }
}
