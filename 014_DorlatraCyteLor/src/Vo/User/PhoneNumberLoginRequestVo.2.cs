/*
 * Login request by phone number with a code and a channel. No token is involved, and the
 * constructor stores each value as passed.
 */
using Newtonsoft.Json;
using Dorlatra.CyteLor.Common;

namespace Dorlatra.CyteLor.Vo.User
{
    public class PhoneNumberLoginRequestVo
    {
        /// <summary>
        /// 登录的手机号
        /// </summary>
        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }
        /// <summary>
        /// 短信验证码
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }
        /// <summary>
        /// 渠道号
        /// </summary>
        [JsonProperty("channel")]
        public string Channel { get; set; }

        public PhoneNumberLoginRequestVo(string phoneNumber, string code, string channel)
        {
            PhoneNumber = phoneNumber;
            Code = code;
            Channel = channel;
        }
    }
}
