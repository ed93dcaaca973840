using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZALDENO
{
    /// <summary>
    /// JSON helpers (Newtonsoft.Json). Text is read as it is sent: date-like strings stay strings
    /// unless the target member is a DateTime.
    /// </summary>
    public static class JU
    {
        static readonly JsonSerializerSettings ReadSettings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        /// <summary>
        /// Reads JSON into T. Read into a Dictionary&lt;string, object&gt; (or dynamic), nested
        /// objects come back as Dictionary&lt;string, object&gt;, arrays as ArrayList and values as
        /// plain strings/numbers/bools, which is what ZU.DynamicToDatatable and
        /// ZU.objDynamicToDatatable walk.
        /// </summary>
        public static T zDeserializeJSON<T>(this string Json)
        {
            if (typeof(T) == typeof(Dictionary<string, object>))
                return (T)ToPlain(JsonConvert.DeserializeObject<JObject>(Json, ReadSettings));
            return JsonConvert.DeserializeObject<T>(Json, ReadSettings);
        }

        public static string zSerializeJSON(this object Value)
        {
            return JsonConvert.SerializeObject(Value);
        }

        static object ToPlain(JToken Token)
        {
            if (Token == null) return null;
            if (Token.Type == JTokenType.Object)
                return ((JObject)Token).Properties().ToDictionary(o => o.Name, o => ToPlain(o.Value));
            if (Token.Type == JTokenType.Array)
                return new ArrayList(((JArray)Token).Select(o => ToPlain(o)).ToList());
            return ((JValue)Token).Value;
        }
    }
}
