using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    public class UploadSoftwarePackageResponseDto : BaseResponseDto
    {
        [JsonProperty("url")]
        public string Url { get; set; }

    }
}
