/*
 * Login request by uuid and channel; the uuid key matches GetLoginQrCodeResponseDto's uuid field.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Wx
{
    public class WechatOpenIdLoginRequestVo
    {
        [JsonProperty("uuid")]
        public string UUID { get; set; }
        [JsonProperty("channel")]
        public string Channel { get; set; }

        public WechatOpenIdLoginRequestVo(string uuid, string channel)
        {
            UUID = uuid;
            Channel = channel;
        }
    }
}
