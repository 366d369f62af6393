/*
 * Wraps Newtonsoft serialization: compact or indented output, and deserialization either with
 * shared settings that add DtoDataConverter for response DTOs or with default settings.
 */
using Newtonsoft.Json;
using Dorlatra.CyteLor.Converters;
using Dorlatra.CyteLor.Dto;
using System.Collections.Generic;

namespace Dorlatra.CyteLor.Helpers
{
    public static class JsonHelper
    {
        /// <summary>
        /// Created once and only read, by ToDto.
        /// </summary>
        private static JsonSerializerSettings _jsonSerializerSettings =
            new JsonSerializerSettings()
            {
                Converters = new List<JsonConverter>()
                {
                    new DtoDataConverter(),
                }
            };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static string ToJson2(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented);
        }

        /// <summary>
        /// Restricted to BaseResponseDto subclasses, so the custom converter applies only to
        /// response DTOs.
        /// </summary>
        public static T ToDto<T>(string jsonText) where T : BaseResponseDto
        {
            //新建对象反序列化,防止字段叠加;并增加自定义转换器
            return JsonConvert.DeserializeObject<T>(jsonText, _jsonSerializerSettings);
        }

        /// <summary>
        /// Uses default settings, so DtoDataConverter is not applied here.
        /// </summary>
        public static T ToObject<T>(string jsonText) 
        {
            return JsonConvert.DeserializeObject<T>(jsonText);
        }

    }
}
