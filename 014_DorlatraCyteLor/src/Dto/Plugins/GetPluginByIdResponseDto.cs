/*
 * Wraps one ComponentInfo from the JSON "data" key; Info stays null when data is absent or null.
 */
using Dorlatra.CyteLor.Attributes;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    [UseOrigin]
    public class GetPluginByIdResponseDto : BaseResponseDto
    {
        [JsonProperty("data")]
        public ComponentInfo Info
        {
            get; set;
        }
    }
}
