/*
 * Request to send an SMS to a phone number; smsType is a free-form string.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.User
{
    public class SendSmsRequestVo
    {
        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }
        [JsonProperty("smsType")]
        public string SmsType { get; set; }

        public SendSmsRequestVo(string phoneNumber, string smsType)
        {
            PhoneNumber = phoneNumber;
            SmsType = smsType;
        }
    }
}
