/*
 * Maps the JSON "data" array onto a property named Rows, not Data.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    public class GetUserPluginsResponseDto : BaseResponseDto
    {
        [JsonProperty("data")]
        public ComponentInfo[] Rows { get; set; }
    }
}
