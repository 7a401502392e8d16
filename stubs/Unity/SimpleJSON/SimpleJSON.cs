// Stand-in for SimpleJSON: JSON.Parse and the JSONNode reads src/ makes (by key, by position,
// Value, AsInt, AsArray with foreach, the string conversion, ToString as compact JSON), handed on
// to Newtonsoft.Json. A key or position that is not there gives an empty node whose string is null.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string json) =>
            new JSONNode(JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }));
    }

    public class JSONNode
    {
        readonly JToken token;

        internal JSONNode(JToken token) { this.token = token; }

        public JSONNode this[string key] => new JSONNode((token as JObject)?[key]);

        /// <summary>An array's item, or an object's value, at a position.</summary>
        public JSONNode this[int index]
        {
            get
            {
                var items = token is JObject o ? o.Properties().Select(p => p.Value) : token as JArray;
                return new JSONNode(items?.ElementAtOrDefault(index));
            }
        }

        /// <summary>A string as it is, other values as JSON text (5, 1.5, true, null); "" for an object or array.</summary>
        public string Value => token == null ? "" : token.Type == JTokenType.String ? (string)token : token is JValue v ? v.ToString(Formatting.None) : "";

        public int AsInt => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (int)d : 0;

        public JSONNode AsArray => this;

        /// <summary>The items of an array, each with an empty key.</summary>
        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            if (token is JArray array)
                foreach (var item in array) yield return new KeyValuePair<string, JSONNode>("", new JSONNode(item));
        }

        public static implicit operator string(JSONNode node) =>
            node?.token == null || node.token.Type == JTokenType.Null ? null : node.Value;

        public override string ToString() => token?.ToString(Formatting.None) ?? "";
    }
}
