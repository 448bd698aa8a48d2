// Stand-in for the SimpleJSON library (SimpleJSON.JSONNode), built over System.Text.Json: only the
// members this project calls. Not SimpleJSON's code.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    // A JSON value, or a "missing" node (no value) that compares equal to null and whose own
    // indexers give missing again, as SimpleJSON's lazy nodes do.
    public class JSONNode
    {
        static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        readonly JsonElement element;
        readonly bool exists;

        public JSONNode() { }
        JSONNode(JsonElement element) { this.element = element; exists = true; }

        public static JSONNode Parse(string json)
        {
            using JsonDocument doc = JsonDocument.Parse(json, options);
            return new JSONNode(doc.RootElement.Clone());
        }

        JsonValueKind Kind { get { return exists ? element.ValueKind : JsonValueKind.Undefined; } }
        bool IsNullish { get { return Kind == JsonValueKind.Undefined || Kind == JsonValueKind.Null; } }

        /// <summary>
        /// Read-only in this stub, while SimpleJSON's string and int indexers can also set values,
        /// and assigning through a missing node there creates the member.
        /// </summary>
        public JSONNode this[string key]
        {
            get { return Kind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement v) ? new JSONNode(v) : new JSONNode(); }
        }

        // On an array the item at index; on an object the value of its index-th member.
        public JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= Count) return new JSONNode();
                return Kind == JsonValueKind.Array ? new JSONNode(element[index]) : new JSONNode(element.EnumerateObject().ElementAt(index).Value);
            }
        }

        public int Count
        {
            get { return Kind == JsonValueKind.Array ? element.GetArrayLength() : Kind == JsonValueKind.Object ? element.EnumerateObject().Count() : 0; }
        }

        public IEnumerable<JSONNode> Children
        {
            get
            {
                if (Kind == JsonValueKind.Array) return element.EnumerateArray().Select(e => new JSONNode(e)).ToList();
                if (Kind == JsonValueKind.Object) return element.EnumerateObject().Select(p => new JSONNode(p.Value)).ToList();
                return new JSONNode[0];
            }
        }

        public IEnumerable<string> Keys
        {
            get { return Kind == JsonValueKind.Object ? element.EnumerateObject().Select(p => p.Name).ToList() : new List<string>(); }
        }

        public string Value
        {
            get
            {
                switch (Kind)
                {
                    case JsonValueKind.String: return element.GetString();
                    case JsonValueKind.Number: return element.GetRawText();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                    case JsonValueKind.Object:
                    case JsonValueKind.Array: return "";
                    // A JSON null and a missing node both give null here, whereas SimpleJSON's
                    // null node gives the text "null" and its missing node an empty string.
                    default: return null;
                }
            }
        }

        public double AsDouble
        {
            get
            {
                if (Kind == JsonValueKind.Number) return element.GetDouble();
                if (Kind == JsonValueKind.True) return 1;
                return Kind == JsonValueKind.String && double.TryParse(element.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
            }
        }
        public float AsFloat { get { return (float)AsDouble; } }
        public int AsInt
        {
            get
            {
                if (Kind == JsonValueKind.Number && element.TryGetInt32(out int i)) return i;
                return Kind == JsonValueKind.String && int.TryParse(element.GetString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : (int)AsDouble;
            }
        }
        public bool AsBool
        {
            get
            {
                if (Kind == JsonValueKind.String && bool.TryParse(element.GetString(), out bool b)) return b;
                return AsDouble != 0;
            }
        }

        public static implicit operator string(JSONNode node) { return ReferenceEquals(node, null) ? null : node.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aNull = ReferenceEquals(a, null) || a.IsNullish;
            bool bNull = b == null || (b is JSONNode n && n.IsNullish);
            return aNull && bNull;
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return exists ? element.GetRawText() : ""; }
    }
}
