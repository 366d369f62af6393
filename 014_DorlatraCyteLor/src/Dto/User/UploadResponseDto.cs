using Dorlatra.CyteLor.Attributes;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.User
{
    /// <summary>
    /// 上传图片返回
    /// </summary>
    [ModelHasChecked]
    public class UploadResponseDto : BaseResponseDto
    {
        /// <summary>
        /// 图片地址
        /// </summary>
        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }
    }
}
