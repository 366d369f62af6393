/*
 * Wraps Newtonsoft.Json serialization: compact or indented output, and two deserializers, one of
 * which adds DtoDataConverter for response DTOs.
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
        /// Created once and shared by every ToDto call; the extra converter applies only there, not
        /// in ToObject.
        /// </summary>
        private static JsonSerializerSettings _Json2DtoDeserializeSetting = new JsonSerializerSettings
        {
            Converters = new List<JsonConverter>
                {
                    new DtoDataConverter()
                },
        };

        public static string ToJson(object obj)
        {
            var value = JsonConvert.SerializeObject(obj);
            return value;
        }
        /// <summary>
        /// Indented output, used by BaseResponseDto.ToString.
        /// </summary>
        public static string ToJson2(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented);
        }
        /// <summary>
        /// The BaseResponseDto constraint keeps the converter settings to response types; other
        /// types go through ToObject.
        /// </summary>
        public static T ToDto <T> (string jsonText) where T : BaseResponseDto
        {
            return JsonConvert.DeserializeObject<T>(jsonText, _Json2DtoDeserializeSetting);
        }
        public static T ToObject<T> (string jsonText) 
        {
            return JsonConvert.DeserializeObject<T>(jsonText);
        }
    }
}
