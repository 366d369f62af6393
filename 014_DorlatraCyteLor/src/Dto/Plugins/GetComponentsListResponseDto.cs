/*
 * Total comes from its own JSON key and is not derived from Rows, so the two can differ.
 */
using Dorlatra.CyteLor.Attributes;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    [ModelHasChecked]
    public class GetComponentsListResponseDto : BaseResponseDto
    {
        [JsonProperty("total")]
        public int Total { get; set; }

        [JsonProperty("rows")]
        public ComponentInfo[] Rows { get; set; }
    }
}
