/*
 * Request for the components of one plugin, carrying the token and a plugin id.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetComponentsRequestVo : WithTokenRequestVo
    {
        public GetComponentsRequestVo(string token, int pluginId) :
            base(token)
        {
            // The int id is stored as text, so it serializes as a JSON string: 7 becomes "7".
            this.PluginId = pluginId.ToString();
        }

        [JsonProperty("pluginId")] public string PluginId { get; set; }
    }
}
