using Dorlatra.CyteLor.Attributes;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    [ModelHasChecked]
    public class GetChannelPluginsResponseDto : BaseResponseDto
    {
        [JsonProperty("data")]
        public ComponentInfo[] Data { get; set; }
    }
}
