// Stands in for SimpleJSON (the JSON library): nodes over System.Text.Json.Nodes, which does the
// parsing and writing. A missing key gives a placeholder that equals null until a value is
// assigned to it, which then creates the key (or array slot) in its parent.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            return new JSONNode(JsonNode.Parse(text), null, null);
        }
    }

    public class JSONNode
    {
        protected JsonNode value; // null while missing
        protected readonly JSONNode parent;
        protected readonly object key; // string for an object member, int for an array slot

        public JSONNode(JsonNode value, JSONNode parent, object key)
        {
            this.value = value;
            this.parent = parent;
            this.key = key;
        }

        public JSONNode this[string name] { get { return Child(name); } }
        public JSONNode this[int index] { get { return Child(index); } }

        private JSONNode Child(object childKey)
        {
            JsonNode child = null;
            if (value is JsonObject obj && childKey is string name)
                obj.TryGetPropertyValue(name, out child);
            else if (value is JsonArray array && childKey is int i && i >= 0 && i < array.Count)
                child = array[i];
            return new JSONNode(child, this, childKey);
        }

        public int AsInt
        {
            get
            {
                string text = value is JsonValue v && v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : value?.ToJsonString();
                double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number);
                return (int)number;
            }
            set { Set(JsonValue.Create(value)); }
        }

        public JSONArray AsArray
        {
            get { return value is JsonArray ? new JSONArray(value, parent, key) : null; }
        }

        private void Set(JsonNode node)
        {
            value = node;
            if (parent is not null) // not !=, which treats a placeholder as null
                parent.Store(key, node);
        }

        private void Store(object childKey, JsonNode node)
        {
            if (value == null)
                Set(childKey is int ? new JsonArray() : new JsonObject());
            if (value is JsonObject obj && childKey is string name)
                obj[name] = node;
            else if (value is JsonArray array && childKey is int i)
            {
                while (array.Count <= i)
                    array.Add(null);
                array[i] = node;
            }
        }

        private static bool IsNull(JSONNode node)
        {
            return ReferenceEquals(node, null) || node.value == null;
        }

        public static bool operator ==(JSONNode a, JSONNode b)
        {
            // Two nodes with equal JSON content compare equal here, unlike SimpleJSON, whose ==
            // compares non-null nodes by reference.
            return IsNull(a) ? IsNull(b) : !IsNull(b) && JsonNode.DeepEquals(a.value, b.value);
        }

        public static bool operator !=(JSONNode a, JSONNode b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return value == null ? "null" : value.ToJsonString();
        }
    }

    public class JSONArray : JSONNode
    {
        public JSONArray(JsonNode value, JSONNode parent, object key) : base(value, parent, key)
        {
        }

        public int Count
        {
            get { return value is JsonArray array ? array.Count : 0; }
        }
    }
}
