/*
 * Wraps the JSON "data" array of ComponentInfo entries for the common plugin listing.
 */
using Dorlatra.CyteLor.Attributes;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    [ModelHasChecked]
    public class GetCommonPluginsResponseDto : BaseResponseDto
    {
        [JsonProperty("data")]
        public ComponentInfo[] Data { get; set; }
    }
}
