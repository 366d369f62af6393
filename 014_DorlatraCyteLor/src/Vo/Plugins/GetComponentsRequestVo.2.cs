/*
 * Request for one plugin's components; the int id is sent as its string, so 5 becomes "5".
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetComponentsRequestVo : WithTokenRequestVo
    {
        [JsonProperty("pluginId")]
        public string PluginId { get; set; }

        public GetComponentsRequestVo(string token, int pluginId) : base(token)
        {
            PluginId = pluginId.ToString();
        }
    }
}
