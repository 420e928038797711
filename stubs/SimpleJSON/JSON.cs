// Stand-in for the rest of the SimpleJSON library (beside src/SimpleJSON/JSONBinaryTag.cs): parsing
// handed on to System.Text.Json, with SimpleJSON's lenient reads (a missing node reads as null,
// zero or an empty array).
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonNode node;
        internal JSONNode(JsonNode node) { this.node = node; }

        public static JSONNode Parse(string json) { return new JSONNode(JsonNode.Parse(json)); }

        public JSONNode this[string key]
        {
            get { return new JSONNode(node is JsonObject && ((JsonObject)node).ContainsKey(key) ? node[key] : null); }
        }

        public JSONNode this[int index]
        {
            get { return new JSONNode(node is JsonArray && index < ((JsonArray)node).Count ? node[index] : null); }
        }

        public int Count
        {
            get { return node is JsonArray ? ((JsonArray)node).Count : node is JsonObject ? ((JsonObject)node).Count : 0; }
        }

        public JSONNode AsArray { get { return node is JsonArray ? this : new JSONNode(new JsonArray()); } }

        public string Value
        {
            get
            {
                if (node == null) return string.Empty;
                if (node is JsonValue && node.GetValueKind() == JsonValueKind.String) return node.GetValue<string>();
                return node.ToJsonString();
            }
        }

        double Number
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }

        public int AsInt { get { return (int)Number; } }
        public float AsFloat { get { return (float)Number; } }
        public double AsDouble { get { return Number; } }

        public static implicit operator string(JSONNode n) { return n == null || n.node == null ? null : n.Value; }
        public override string ToString() { return node == null ? "null" : node.ToJsonString(); }
    }

    public static class JSON
    {
        public static JSONNode Parse(string json) { return JSONNode.Parse(json); }
    }
}
