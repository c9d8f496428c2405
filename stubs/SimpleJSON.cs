// Stand-in for the SimpleJSON parser: a small working replacement that hands the parsing on to
// Newtonsoft.Json. A missing key gives an empty node, which reads as null.
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JToken token;
        internal JSONNode(JToken token) { this.token = token; }
        public JSONNode this[string key]
        {
            get { return new JSONNode(token is JObject ? token[key] : null); }
        }
        public static implicit operator string(JSONNode node)
        {
            return node == null || node.token == null || node.token.Type == JTokenType.Null ? null : node.token.ToString();
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string json) { return new JSONNode(JToken.Parse(json)); }
    }
}
