/*
 * Turns API responses shaped like {code, message, success, data} into direct subclasses of
 * BaseResponseDto. ReadJson checks for UseOrigin and, if it is present, maps the whole JSON as
 * written. Otherwise ReadJsonCustom picks a branch by the kind of data token, then copies code,
 * message and success from the top level. Writing is not supported.
 */
using Dorlatra.CyteLor.Attributes;
using Dorlatra.CyteLor.Dto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Reflection;

namespace Dorlatra.CyteLor.Converters
{
    /// <summary>
    /// 让返回体类型自动转换类型
    /// </summary>
    public class DtoDataConverter : JsonConverter
    {
        // 需要转换
        public override bool CanConvert(Type objectType)
        {
            // Only direct subclasses match; a class deriving from a subclass of BaseResponseDto is
            // not handled.
            return objectType.BaseType == typeof(BaseResponseDto);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            UseOriginAttribute attr = objectType.GetCustomAttribute<UseOriginAttribute>();
            if (attr != null)
            {
                // The top-level JSON maps onto the type as written, so a JsonProperty("data")
                // property gets data directly, scalars included.
                return JObject.Load(reader).ToObject(objectType);
            }
            return ReadJsonCustom(reader, objectType, existingValue, serializer);
        }

        public object ReadJsonCustom(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            JToken jDataObj = jsonObject["data"];
            BaseResponseDto dtoTarget = null;
            // Array data creates an empty instance and deserialises the array into the property
            // tagged "data"; if there is no such property, the array is dropped.
            if (jDataObj?.Type == JTokenType.Array)
            {
                dtoTarget = Activator.CreateInstance(objectType) as BaseResponseDto;
                PropertyInfo dataProperty = GetMarkedInfo(objectType, "data");
                if (dataProperty != null)
                {
                    // 从JSON中获取数据
                    object dataValue = jDataObj.ToObject(dataProperty.PropertyType);
                    dataProperty.SetValue(dtoTarget, dataValue);
                }
            }
            else if (jDataObj?.Type == JTokenType.Object)
            {
                //可能存在，data内部属性多于标记属性
                dtoTarget = jDataObj.ToObject(objectType) as BaseResponseDto;
                // Object data maps the data object's keys onto the type's own properties, so
                // {"data":{"token":"t"}} sets LoginResponseDto.Token; a null result falls back to
                // an empty instance.
                if (dtoTarget is null)
                {
                    dtoTarget = Activator.CreateInstance(objectType) as BaseResponseDto;
                }
            }
            else
            {
                // String, number, null or missing data (e.g. an error whose data is a message
                // string) yields a bare instance with default fields.
                dtoTarget = Activator.CreateInstance(objectType) as BaseResponseDto;
            }

            // code, message and success must exist at the top level, because each indexer result
            // is converted without a null check; they overwrite any same-named values taken from
            // data.
            dtoTarget.Code = jsonObject["code"].ToObject<Common.ResultCode>();
            dtoTarget.Message = jsonObject["message"].ToObject<string>();
            dtoTarget.Success = jsonObject["success"].ToObject<bool>();
            return dtoTarget;
        }

        /// <summary>
        /// 获取任一个相关的属性信息
        /// </summary>
        /// <param name="type"></param>
        /// <param name="jsonPropNames">比如：NewsDto 属性标记可以是 code,data 任意一个即可
        /// 响应体：
        /// url 格式：{"code": "0","data": [],"success": true,"message": null}
        /// 警告/错误：{"code": "10007","data": "对不起，该用户目前未开通会员。","message": "对不起，该用户目前未开通会员。","success": false}
        /// </param>
        /// <returns></returns>
        private PropertyInfo GetMarkedInfo(Type type, params string[] jsonPropNames)
        {
            // Names are tried in order and the first match wins.
            foreach (var jsonPropName in jsonPropNames)
            {
                var info = GetMarkedInfoCore(type, jsonPropName);
                if (info != null)
                {
                    return info;
                }
            }
            return null;
        }
        private PropertyInfo GetMarkedInfoCore(Type type, string jsonPropName)
        {
            foreach (var info in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var jsonProp = info.GetCustomAttribute<JsonPropertyAttribute>();
                // Only public instance properties with an explicit JsonProperty name count,
                // compared case-sensitively.
                if (jsonProp != null && String.Equals(jsonProp.PropertyName, jsonPropName))
                {
                    return info;
                }
            }

            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Serialising a type this converter claims throws, since only reading is implemented.
            throw new NotSupportedException();
        }
    }
}
