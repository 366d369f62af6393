using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    public class GetUserPluginsResponseDto : BaseResponseDto
    {
        [JsonProperty("data")]
        public ComponentInfo[] Rows { get; set; }
    }
}
