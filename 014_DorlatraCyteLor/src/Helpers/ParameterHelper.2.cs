/*
 * Turns a request object into a query string using each property's JsonProperty name as the key.
 */
using Newtonsoft.Json;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;

namespace Dorlatra.CyteLor.Helpers
{
    public static class ParameterHelper
    {
        /// <summary>
        /// 获取查询字符串参数
        /// </summary>
        /// <param name="obj">VO对象，每个类型属性都以 JsonProperty 作为 key</param>
        /// <returns>使用最简单的编码http?a=b</returns>
        public static string GetQureyParameter(object obj)
        {
            // GetProperties also returns inherited public properties, so a WithTokenRequestVo
            // subclass adds its "token" key here even though JsonIgnore keeps Token out of JSON.
            var vo = obj.GetType();
            var stringBuilder = new StringBuilder();
            // Counts the pairs written so far, so "&" goes before every pair but the first.
            var i = 0;

            foreach (var propertyInfo in vo.GetProperties())
            {
                var attribute = propertyInfo.GetCustomAttribute<JsonPropertyAttribute>();

                if (attribute != null)
                {
                    string key = attribute.PropertyName;
                    var value = propertyInfo.GetValue(obj, null);

                    // 如果是空值 跳过，Nullable和String类

                    if (value != null)
                    {
                        var stringValue = string.Empty;

                        // Enums are written as their numeric value rather than their name.
                        if (propertyInfo.PropertyType.IsEnum)
                        {
                            stringValue = ((int)value).ToString();
                        }
                        else if (propertyInfo.PropertyType == typeof(string))
                        {
                            // Only string values are URL-encoded, with a space becoming "+", so "a
                            // b" gives "keyword=a+b"; keys and other types are written as
                            // ToString() gives them. Value types such as int or bool are never
                            // null and always appear, for example isFirst=False.
                            stringValue = WebUtility.UrlEncode(value.ToString());
                        }
                        else
                        {
                            stringValue = value.ToString();
                        }

                        if (i != 0)
                        {
                            _ = stringBuilder.Append("&");
                        }
                        _ = stringBuilder.Append($"{key}={stringValue}");
                        i++;
                    }
                }
            }

            // An object with no non-null JsonProperty values returns an empty string.
            return stringBuilder.ToString();
        }
    }
}
