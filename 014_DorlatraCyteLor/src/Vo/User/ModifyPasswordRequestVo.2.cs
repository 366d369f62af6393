/*
 * Request to set a new password for a phone number, sent together with a code and without a token.
 * The constructor stores the three values as given.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.User
{
    public class ModifyPasswordRequestVo
    {
        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("newPassword")]
        public string NewPassword { get; set; }

        public ModifyPasswordRequestVo(string phoneNumber, string code, string newPassword)
        {
            PhoneNumber = phoneNumber;
            Code = code;
            NewPassword = newPassword;
        }
    }
}
