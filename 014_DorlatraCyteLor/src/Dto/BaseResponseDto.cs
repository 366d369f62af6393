/*
 * Holds the code, success flag and message shared by every response DTO, mapped from JSON keys by
 * Newtonsoft attributes; ToString renders the object as indented JSON through JsonHelper.ToJson2.
 */
using Dorlatra.CyteLor.Common;
using Dorlatra.CyteLor.Converters;
using Dorlatra.CyteLor.Helpers;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto
{
    /// <summary>
    /// 返回值不一定是data，可能与Code同级
    /// </summary>
    public class BaseResponseDto
    {
        [JsonProperty("code")]
        public ResultCode Code { get; set; }

        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        public override string ToString()
        {
            return JsonHelper.ToJson2(this);
        }
    }
}
