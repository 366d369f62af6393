/*
 * Wraps the JSON "data" array of ComponentInfo entries for a channel's plugin listing.
 */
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
