using Dorlatra.CyteLor.Attributes;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    [ModelHasChecked]
    public class GetUserAvailablePluginsResponseDto : BaseResponseDto
    {
        [JsonProperty("data")]
        public ComponentInfo[] Data { get; set; }
    }
}
