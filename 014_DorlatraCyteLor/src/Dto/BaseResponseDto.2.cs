/*
 * Defines the common envelope of code, success flag and message that every response DTO inherits,
 * and prints itself as indented JSON through JsonHelper.ToJson2.
 */
using Newtonsoft.Json;
using Dorlatra.CyteLor.Common;
using Dorlatra.CyteLor.Helpers;
using static System.Net.WebRequestMethods;

namespace Dorlatra.CyteLor.Dto
{
    public class BaseResponseDto
    {
        /// <summary>
        /// 200-正常
        /// </summary>
        [JsonProperty("code")]
        public ResultCode Code { get; set; }
        /// <summary>
        /// 成功/失败
        /// </summary>
        [JsonProperty("success")]
        public bool Success { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// SerializeObject uses the runtime type, so a derived DTO prints its own fields along with
        /// the three base ones.
        /// </summary>
        public override string ToString()
        {
            return JsonHelper.ToJson2(this);
        }
    }
}
