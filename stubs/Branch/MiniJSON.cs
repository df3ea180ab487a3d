// Stand-in for the MiniJSON copy shipped with the Branch SDK (BranchThirdParty_MiniJSON): only
// Json.Deserialize, handed on to Newtonsoft.Json. It gives what MiniJSON gives: objects as
// Dictionary<string, object>, arrays as List<object>, whole numbers as long, others as double,
// and string, bool or null; text that is not JSON gives null.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BranchThirdParty_MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                {
                    return ToPlain(JToken.ReadFrom(reader));
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject) token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
                case JTokenType.Array:
                    return token.Select(ToPlain).ToList();
                case JTokenType.Integer:
                    var value = ((JValue) token).Value;
                    return value is long ? value : (object) (double) (BigInteger) value;
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.String:
                    return token.Value<string>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                default:
                    return null;
            }
        }
    }
}
