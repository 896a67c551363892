// Replacement for MiniJSON: Deserialize gives MiniJSON's shapes (Dictionary<string, object>,
// List<object>, string, long, double, bool, null) and Serialize writes them back, both handing on
// to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>Parses JSON text; returns null for null or malformed input, as MiniJSON does.</summary>
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                // Dates stay strings, as MiniJSON leaves them.
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                    return ToPlain(JToken.ReadFrom(reader));
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        /// <summary>Writes dictionaries, lists, strings, numbers, bools and null as JSON; any other
        /// value is written as its ToString() text, as MiniJSON does.</summary>
        public static string Serialize(object obj)
        {
            return ToToken(obj).ToString(Formatting.None);
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var property in (JObject)token)
                        dict[property.Key] = ToPlain(property.Value);
                    return dict;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (var item in (JArray)token)
                        list.Add(ToPlain(item));
                    return list;
                case JTokenType.Integer:
                    var value = ((JValue)token).Value;
                    return value is long ? value : (double)(System.Numerics.BigInteger)value; // too big for long
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return token.ToString();
            }
        }

        private static JToken ToToken(object obj)
        {
            if (obj == null)
                return JValue.CreateNull();
            if (obj is string || obj is bool)
                return new JValue(obj);
            if (obj is char)
                return new JValue(obj.ToString());
            if (obj is IDictionary)
            {
                var result = new JObject();
                foreach (DictionaryEntry entry in (IDictionary)obj)
                    result[entry.Key.ToString()] = ToToken(entry.Value);
                return result;
            }
            if (obj is IEnumerable)
            {
                var result = new JArray();
                foreach (var item in (IEnumerable)obj)
                    result.Add(ToToken(item));
                return result;
            }
            if (obj is sbyte || obj is byte || obj is short || obj is ushort || obj is int || obj is uint ||
                obj is long || obj is ulong || obj is float || obj is double || obj is decimal)
                return new JValue(obj);
            return new JValue(obj.ToString());
        }
    }
}
