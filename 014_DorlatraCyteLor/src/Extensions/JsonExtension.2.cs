using Dorlatra.CyteLor.Dto;
using Dorlatra.CyteLor.Helpers;

namespace Dorlatra.CyteLor.Extensions
{
    public static class JsonExtension
    {
        public static string ToJson(this object obj)
        {
            return JsonHelper.ToJson(obj);
        }

        public static T ToPojo<T>(this string rawText) where T : BaseResponseDto
        {
            return JsonHelper.ToDto<T>(rawText);
        }

        public static T ToObject<T>(this string rawText)
        {
            return JsonHelper.ToObject<T>(rawText);
        }
    }
}
