// Stand-in for the Facebook SDK (sign-in and payments, not rebuilt): logging in answers with the
// access token that the host sets; Canvas.Pay always answers cancelled (unpaid). The Example
// MenuBase builds its GUI as child objects that the host types into and clicks.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IPayResult : IResult { }

    public class AccessToken
    {
        public string TokenString { get; private set; }
        public AccessToken(string token) { TokenString = token; }
    }

    class Result : ILoginResult, IPayResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    public static class FB
    {
        /// <summary>The token that a login answers with; set by the host.</summary>
        public static string accessToken = string.Empty;
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// Init finishes at once and calls onInitComplete before it returns; onHideUnity and
        /// authResponse are ignored. The Facebook SDK initializes asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogOut() { IsLoggedIn = false; }

        /// <summary>
        /// No permissions are asked for and no login dialog is shown, unlike the SDK. The result
        /// has an error when no token is set, otherwise it carries the set token.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Result result = new Result();
            if (string.IsNullOrEmpty(accessToken)) result.Error = "No access token";
            else
            {
                IsLoggedIn = true;
                result.AccessToken = new AccessToken(accessToken);
                result.RawResult = "{\"access_token\":\"" + accessToken + "\"}";
            }
            callback(result);
        }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
                int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
                FacebookDelegate<IPayResult> callback = null)
            {
                Result result = new Result { Cancelled = true, RawResult = "{\"cancelled\":true,\"product\":\"" + product + "\"}" };
                if (callback != null) callback(result);
            }
        }
    }
}

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        readonly HashSet<string> pressed = new HashSet<string>();

        protected abstract void GetGui();

        void OnGUI() { GetGui(); }

        T Child<T>(string label) where T : Component
        {
            label = label.Trim();
            Transform t = transform.Find(label);
            if (t == null)
            {
                GameObject go = new GameObject(label);
                go.transform.SetParent(transform);
                t = go.transform;
            }
            return t.GetComponent<T>() ?? t.gameObject.AddComponent<T>();
        }

        protected void LabelAndTextField(string label, ref string text)
        {
            text = Child<InputField>(label).text;
        }

        protected bool Button(string label)
        {
            Button button = Child<Button>(label);
            if (!pressed.Contains("+" + label))
            {
                pressed.Add("+" + label);
                button.onClick.AddListener(() => pressed.Add(label));
            }
            return pressed.Remove(label);
        }

        protected void HandleResult(IResult result)
        {
            Child<Text>("LastResponse").text = result == null ? "Null Response"
                : !string.IsNullOrEmpty(result.Error) ? "Error Response: " + result.Error
                : result.Cancelled ? "Cancelled Response: " + result.RawResult
                : "Success Response: " + result.RawResult;
        }
    }
}

namespace UnityEngine
{
    public static class GUILayout
    {
        /// <summary>
        /// Adds no space here, whereas Unity's GUILayout.Space inserts a gap in the current layout.
        /// </summary>
        public static void Space(float pixels) { }
    }
}
