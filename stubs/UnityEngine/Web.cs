// Stand-in for the Unity engine (not rebuilt): WWW and WWWForm doing real HTTP, and JsonUtility
// over public and [SerializeField] fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string key, string value) { fields.Add(new KeyValuePair<string, string>(key, value ?? string.Empty)); }
        public byte[] data
        {
            get
            {
                return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
            }
        }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    /// <summary>A GET, or a POST when there is data; error is set on a transport failure or an error status.</summary>
    public class WWW : IDisposable
    {
        /// <summary>
        /// Requests here give up after 20 seconds and then set error from the exception; Unity's
        /// WWW has no timeout of its own.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task task;
        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }
        public bool isDone { get { return task.IsCompleted; } }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Run(url, postData, headers);
        }

        async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                string contentType = "application/x-www-form-urlencoded";
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                        else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                HttpResponseMessage response = await client.SendAsync(request);
                bytes = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(1, 1) { name = url };
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose() { }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            return ToNode(obj).ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = prettyPrint });
        }
        public static T FromJson<T>(string json) { return string.IsNullOrEmpty(json) ? default(T) : (T)FromNode(JsonNode.Parse(json), typeof(T)); }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        /// <summary>
        /// Lists and arrays are serialized here even at the top level, and nested classes need no
        /// [Serializable] attribute; Unity's JsonUtility takes no top-level array and serializes
        /// only fields of types that carry that attribute.
        /// </summary>
        static JsonNode ToNode(object value)
        {
            if (value == null) return null;
            Type type = value.GetType();
            if (type.IsEnum) return JsonValue.Create(Convert.ToInt32(value));
            if (value is string || type.IsPrimitive) return System.Text.Json.JsonSerializer.SerializeToNode(value, type);
            if (value is IList)
            {
                JsonArray arr = new JsonArray();
                foreach (object item in (IList)value) arr.Add(ToNode(item));
                return arr;
            }
            JsonObject o = new JsonObject();
            foreach (FieldInfo f in Fields(type)) o[f.Name] = ToNode(f.GetValue(value));
            return o;
        }

        static object FromNode(JsonNode node, Type type)
        {
            if (node == null) return type == typeof(string) || !type.IsValueType ? null : Activator.CreateInstance(type);
            if (type == typeof(string)) return node.GetValue<string>();
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<int>());
            if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type);
            if (typeof(IList).IsAssignableFrom(type))
            {
                Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                foreach (JsonNode item in node.AsArray()) list.Add(FromNode(item, itemType));
                if (!type.IsArray) return list;
                Array a = Array.CreateInstance(itemType, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            object obj = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            JsonObject o = node.AsObject();
            foreach (FieldInfo f in Fields(type))
                if (o.ContainsKey(f.Name)) f.SetValue(obj, FromNode(o[f.Name], f.FieldType));
            return obj;
        }
    }
}
