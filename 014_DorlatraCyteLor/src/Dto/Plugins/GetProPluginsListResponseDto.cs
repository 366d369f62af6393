/*
 * Same total and rows shape as GetComponentsListResponseDto, without the ModelHasChecked
 * attribute.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    public class GetProPluginsListResponseDto : BaseResponseDto
    {
        [JsonProperty("total")]
        public int Total { get; set; }

        [JsonProperty("rows")]
        public ComponentInfo[] Rows { get; set; }
    }
}
