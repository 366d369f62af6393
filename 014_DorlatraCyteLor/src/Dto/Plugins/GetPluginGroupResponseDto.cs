/*
 * Wraps the JSON "data" array of PluginGroupInfo code and text pairs.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    public class GetPluginGroupResponseDto : BaseResponseDto
    {
        [JsonProperty("data")]
        public PluginGroupInfo[] Data { get; set; }
    }
}
