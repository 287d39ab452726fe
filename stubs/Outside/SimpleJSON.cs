// Stand-in for SimpleJSON: a read-only JSON tree over System.Text.Json.Nodes, as the game reads it.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal readonly JsonNode node; // null for a missing key or index

        internal JSONNode(JsonNode node)
        {
            this.node = node;
        }

        internal static JSONNode Wrap(JsonNode node)
        {
            return node is JsonArray ? new JSONArray(node) : new JSONNode(node);
        }

        public static JSONNode Parse(string aJSON)
        {
            return Wrap(JsonNode.Parse(aJSON));
        }

        public JSONNode this[string aKey]
        {
            get { return Wrap(node is JsonObject o && o.TryGetPropertyValue(aKey, out JsonNode v) ? v : null); }
        }

        public JSONNode this[int aIndex]
        {
            get { return Wrap(node is JsonArray a && aIndex >= 0 && aIndex < a.Count ? a[aIndex] : null); }
        }

        // A string's text, any other value's JSON text ("3", "true"); "" when missing.
        public string Value
        {
            get
            {
                if (node == null)
                {
                    return "";
                }
                // Objects and arrays give JSON text here; SimpleJSON's Value for them is empty.
                return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
            }
        }

        public bool AsBool
        {
            get { return bool.TryParse(Value, out bool b) && b; }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public static implicit operator string(JSONNode d)
        {
            // A missing key or index converts to "" here, not null as in SimpleJSON, where such
            // nodes equal null.
            return d == null ? null : d.Value;
        }
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JsonNode node) : base(node)
        {
        }

        public int Count
        {
            get { return ((JsonArray)node).Count; }
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
