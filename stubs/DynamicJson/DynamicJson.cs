// Stand-in for Codeplex.Data.DynamicJson, which no package registry serves: only the members that
// MerPro calls (Parse, member access, IsDefined, foreach, casts). Newtonsoft.Json does the parsing.
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Codeplex.Data
{
    public class DynamicJson : DynamicObject, IEnumerable
    {
        private readonly JToken token;

        private DynamicJson(JToken token)
        {
            this.token = token;
        }

        /// <summary>Null for empty text, as a failed download gives; a JSON object or array otherwise.</summary>
        public static dynamic Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            using (var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return ToValue(JToken.ReadFrom(reader));
            }
        }

        /// <summary>The text is already decoded; the encoding is kept for the callers' signature.</summary>
        public static dynamic Parse(string json, Encoding encoding)
        {
            return Parse(json);
        }

        private static object ToValue(JToken token)
        {
            if (token is JValue value)
            {
                return value.Value;
            }
            return new DynamicJson(token);
        }

        public bool IsDefined(string name)
        {
            return token is JObject obj && obj[name] != null;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = null;
            JToken child = (token as JObject)?[binder.Name];
            if (child == null) return false;
            result = ToValue(child);
            return true;
        }

        /// <summary>Arrays give their elements; objects give Key/Value pairs.</summary>
        public IEnumerator GetEnumerator()
        {
            if (token is JObject obj)
            {
                foreach (var property in obj.Properties())
                {
                    yield return new KeyValuePair<string, object>(property.Name, ToValue(property.Value));
                }
            }
            else
            {
                foreach (var element in token.Children())
                {
                    yield return ToValue(element);
                }
            }
        }

        public override string ToString()
        {
            return token.ToString(Formatting.None);
        }
    }
}
