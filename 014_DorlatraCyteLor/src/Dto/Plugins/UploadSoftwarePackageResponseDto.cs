/*
 * Returns where the uploaded component zip package lives, read from the JSON "url" key.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    public class UploadSoftwarePackageResponseDto : BaseResponseDto
    {
        /// <summary>
        /// 组件zip包地址
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
