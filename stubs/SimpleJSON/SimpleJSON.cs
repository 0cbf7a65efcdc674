// Stand-in for the SimpleJSON library (JSON.Parse and a JSONNode tree); System.Text.Json does the parsing.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON)) return JSONNode.From(doc.RootElement);
        }
    }

    // A missing key or index gives null.
    public abstract class JSONNode
    {
        public virtual JSONNode this[string aKey] { get { return null; } }
        public virtual JSONNode this[int aIndex] { get { return null; } }
        public virtual int Count { get { return 0; } }
        public virtual string Value { get { return ""; } }

        public int AsInt { get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; } }

        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

        internal static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONObject o = new JSONObject();
                    foreach (JsonProperty p in e.EnumerateObject()) o.m_Dict[p.Name] = From(p.Value);
                    return o;
                case JsonValueKind.Array:
                    JSONArray a = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) a.m_List.Add(From(item));
                    return a;
                case JsonValueKind.String: return new JSONData(e.GetString());
                default: return new JSONData(e.GetRawText()); // number, true, false, null as written
            }
        }
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex] { get { return aIndex >= 0 && aIndex < m_List.Count ? m_List[aIndex] : null; } }
        public override int Count { get { return m_List.Count; } }
    }

    public class JSONObject : JSONNode
    {
        internal readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        /// <summary>
        /// Real SimpleJSON answers a missing key or index with a lazy-creator node that only
        /// compares equal to null. Here it is a true null, so chained reads such as node["a"]["b"],
        /// or AsInt on a missing key, throw NullReferenceException.
        /// </summary>
        public override JSONNode this[string aKey] { get { JSONNode n; return m_Dict.TryGetValue(aKey, out n) ? n : null; } }
        public override int Count { get { return m_Dict.Count; } }
    }

    public class JSONData : JSONNode
    {
        readonly string m_Data;

        public JSONData(string aData) { m_Data = aData; }

        public override string Value { get { return m_Data; } }
    }
}
