/*
 * Extends the base response envelope with a QR code URL and a uuid; the uuid key matches the one
 * WechatOpenIdLoginRequestVo sends.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Wx
{
    public class GetLoginQrCodeResponseDto : BaseResponseDto
    {
        /// <summary>
        /// 二维码 URL
        /// </summary>
        [JsonProperty("codeUrl")]
        public string CodeUrl { get; set; }
        /// <summary>
        /// 唯一码
        /// </summary>
        [JsonProperty("uuid")]
        public string UUID { get; set; }
    }
}
