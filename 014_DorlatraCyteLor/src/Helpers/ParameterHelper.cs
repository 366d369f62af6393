/*
 * Builds a URL query string from an object's public properties, using each JsonProperty name as
 * the key and skipping properties without that attribute or with a null value. Pairs are joined
 * with & in the order reflection returns the properties.
 */
using Dorlatra.CyteLor.Common;
using Dorlatra.CyteLor.Dto;
using Newtonsoft.Json;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;

namespace Dorlatra.CyteLor.Helpers
{
    public static class ParameterHelper
    {
        public static string GetQureyParameter(object obj)
        {
            // Throws NullReferenceException when obj is null.
            var type = obj.GetType();

            var properties = type.GetProperties();

            var builder = new StringBuilder();

            var isFirst = 0;
            foreach (var pro in properties)
            {
                var jsonPropertyAttr = pro.GetCustomAttribute<JsonPropertyAttribute>();

                if (jsonPropertyAttr is not null)
                {
                    var key = jsonPropertyAttr.PropertyName;

                    var proValue = pro.GetValue(obj);
                    if (proValue is not null)
                    {
                        var value = string.Empty;

                        if (pro.PropertyType.IsEnum)
                        {
                            // Enums are sent as their numeric value, so a member whose value is 2
                            // gives key=2.
                            value = ((int)proValue).ToString();
                        }
                        else if (pro.PropertyType == typeof(string))
                        {
                            // Only strings are URL-encoded, so a b becomes a+b; keys and other
                            // types' ToString output are appended as they are.
                            value = WebUtility.UrlEncode(proValue.ToString());
                        }
                        else
                        {
                            value = proValue.ToString();
                        }

                        // isFirst counts the pairs already appended, so & goes before every pair
                        // but the first, giving a=1&b=2.
                        if (isFirst != 0)
                        {
                            builder.Append("&");
                        }

                        builder.Append(key + "=" + value);

                        isFirst++;
                    }
                }
            }

            // Returns an empty string, with no leading question mark, when no property qualifies.
            return builder.ToString();
        }
    }
}
