/*
 * Plugin groups: the data array fills Data through the converter's data tag; each group's JSON
 * code and text become Id and Name.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    public class GetPluginGroupResponseDto: BaseResponseDto
    {
        [JsonProperty("data")]
        public PluginGroupInfo[] Data { get; set; }
    }


    public class PluginGroupInfo
    {
        [JsonProperty("code")]
        public int Id { get; set; }
        [JsonProperty("text")]
        public string Name { get; set; }
    }
}
