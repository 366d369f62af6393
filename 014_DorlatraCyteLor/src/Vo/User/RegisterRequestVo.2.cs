/*
 * Registration request with phone number, username, code and channel set by the constructor.
 * Password and OpenId stay null until assigned, and ParameterHelper leaves null values out.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.User
{
    public class RegisterRequestVo
    {
        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }
        [JsonProperty("password")]
        public string Password { get; set; }
        [JsonProperty("openId")]
        public string OpenId { get; set; }
        [JsonProperty("username")]
        public string UserName { get; set; }
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("channel")]
        public string Channel { get; set; }

        public RegisterRequestVo(string phoneNumber, string userName, string code, string channel)
        {
            PhoneNumber = phoneNumber;
            UserName = userName;
            Code = code;
            Channel = channel;
        }



    }
}
