/*
 * UseOrigin binds the data object straight to Info through its data name.
 */
using Dorlatra.CyteLor.Attributes;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    [UseOrigin]
    public class GetPluginByAliasResponseDto : BaseResponseDto
    {
        [JsonProperty("data")]
        public ComponentInfo Info { get; set; }
    }
}
