/*
 * Response carrying a login link and a uuid, both read from top-level JSON keys beside the
 * inherited code, success and message fields.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Wx
{
    public class GetLoginQrCodeResponseDto : BaseResponseDto
    {
        /// <summary>
        /// 登录链接
        /// </summary>
        [JsonProperty("codeUrl")]
        public string CodeUrl { get; set; }

        /// <summary>
        /// 唯一标识，用于轮询登录状态
        /// </summary>
        [JsonProperty("uuid")]
        public string UUID { get; set; }

    }
}
