// Stand-in for SimpleJSON (JSONNode, JObject.Parse, the key indexer, ToString() as JSON text), handed on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal JsonElement element;

        internal JSONNode(JsonElement element) { this.element = element; }

        // A missing key, or a node that is not an object, gives null.
        public JSONNode this[string key]
        {
            get
            {
                JsonElement child;
                if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out child))
                    return new JSONNode(child);
                return null;
            }
        }

        // The text of a string without its quotes; any other node as JSON text.
        public string Value
        {
            get { return element.ValueKind == JsonValueKind.String ? element.GetString() : ToString(); }
        }

        // JSON text: a string keeps its quotes.
        public override string ToString() { return element.GetRawText(); }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, null)) return b == null;
            if (b == null) return a.element.ValueKind == JsonValueKind.Null;
            if (b is string s) return a.Value == s;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return this == obj; }

        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class JObject : JSONNode
    {
        public JObject() : base(JsonDocument.Parse("{}").RootElement.Clone()) { }

        JObject(JsonElement element) : base(element) { }

        // Text that is not a JSON object throws, as a parser does.
        public static JObject Parse(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    throw new JsonException("JSON object expected");
                return new JObject(doc.RootElement.Clone());
            }
        }
    }
}
