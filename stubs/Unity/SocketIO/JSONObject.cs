// Stand-in for the JSONObject that ships with the SocketIO plug-in, handing on to Newtonsoft:
// it wraps a JToken; ToString() is the compact JSON text (a string keeps its quotes).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SocketIO
{
    public class JSONObject
    {
        internal readonly JToken token;

        internal JSONObject(JToken token) { this.token = token; }
        public JSONObject(Dictionary<string, string> dic) : this(new JObject(dic.Select(kv => new JProperty(kv.Key, kv.Value)))) { }

        public JSONObject this[int index] => new JSONObject(token[index]);
        public JSONObject this[string key] => GetField(key);
        public JSONObject GetField(string name) => token is JObject o && o.TryGetValue(name, out var value) ? new JSONObject(value) : null;
        public bool HasField(string name) => token is JObject o && o.ContainsKey(name);
        public override string ToString() => token.ToString(Formatting.None);

        /// <summary>Parses JSON text, leaving date-like strings as they are.</summary>
        internal static JToken Parse(string json)
        {
            using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            return JToken.Load(reader);
        }
    }

    public class SocketIOEvent
    {
        public string name { get; set; }
        public JSONObject data { get; set; }
        public SocketIOEvent(string name, JSONObject data) { this.name = name; this.data = data; }
    }
}
