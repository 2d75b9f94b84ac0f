// Stands in for the SimpleJSON package: a small JSON tree read with System.Text.Json.
// A missing key (and JSON's null) gives a node that compares equal to null.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }

    public abstract class JSONNode
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return FromElement(doc.RootElement);
            }
        }

        static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONObject obj = new JSONObject();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj.items[p.Name] = FromElement(p.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        arr.Add(FromElement(item));
                    }
                    return arr;
                case JsonValueKind.String:
                    return new JSONValue(e.GetString());
                case JsonValueKind.Number:
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return new JSONValue(e.GetRawText());
                default:
                    return new JSONNull();
            }
        }

        public virtual JSONNode this[string aKey]
        {
            get { return new JSONNull(); }
        }

        /// <summary>
        /// JSONObject does not override this, so indexing an object by position gives JSONNull
        /// here, where SimpleJSON's JSONObject returns the value at that position.
        /// </summary>
        public virtual JSONNode this[int aIndex]
        {
            get { return new JSONNull(); }
        }

        /// <summary>
        /// Only JSONArray overrides this, so a JSONObject counts 0 here, where SimpleJSON's
        /// JSONObject gives its number of keys.
        /// </summary>
        public virtual int Count
        {
            get { return 0; }
        }

        public virtual JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        // The text of a string, number or boolean; null for the other nodes.
        protected virtual string Text
        {
            get { return null; }
        }

        public int AsInt
        {
            get
            {
                double d;
                if (double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return (int)d;
                }
                return 0;
            }
        }

        public bool AsBool
        {
            get
            {
                bool b;
                // Only text that parses as a boolean can give true here; SimpleJSON's AsBool also
                // gives true for any other non-empty text, such as a number.
                return bool.TryParse(Text, out b) && b;
            }
        }

        public static implicit operator string(JSONNode d)
        {
            return ReferenceEquals(d, null) ? null : d.Text;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            bool aNull = ReferenceEquals(a, null) || a is JSONNull;
            bool bNull = ReferenceEquals(b, null) || b is JSONNull;
            return aNull && bNull;
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return this is JSONNull ? 0 : RuntimeHelpers.GetHashCode(this);
        }
    }

    public class JSONObject : JSONNode
    {
        internal readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode n;
                return items.TryGetValue(aKey, out n) ? n : new JSONNull();
            }
        }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex] : new JSONNull(); }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public void Add(JSONNode aItem)
        {
            items.Add(aItem);
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    // A string, number or boolean, kept as its text.
    public class JSONValue : JSONNode
    {
        readonly string text;

        public JSONValue(string text)
        {
            this.text = text;
        }

        protected override string Text
        {
            get { return text; }
        }
    }

    // JSON's null, and what a missing key or index gives: equal to null, an empty array as AsArray.
    public class JSONNull : JSONNode
    {
        public override JSONArray AsArray
        {
            get { return new JSONArray(); }
        }
    }
}
