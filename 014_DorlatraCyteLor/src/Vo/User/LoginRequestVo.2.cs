/*
 * Password login request with phone number, password and channel, sent without a base token. All
 * three values are stored exactly as passed.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.User
{
    public class LoginRequestVo
    {
        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }
        [JsonProperty("password")]
        public string Password { get; set; }
        [JsonProperty("channel")]
        public string Channel { get; set; }

        public LoginRequestVo(string phoneNumber, string password, string channel)
        {
            PhoneNumber = phoneNumber;
            Password = password;
            Channel = channel;
        }
    }
}
