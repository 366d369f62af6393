/*
 * Looks up a plugin by id without a token. The id is taken as a string and sent as pluginId.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetPluginByIdRequestVo
    {
        public GetPluginByIdRequestVo(string pluginId)
        {
            this.PluginId = pluginId;
        }

        [JsonProperty("pluginId")] public string PluginId { get; set; }
    }
}
