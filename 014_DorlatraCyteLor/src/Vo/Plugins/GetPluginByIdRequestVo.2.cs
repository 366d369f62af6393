/*
 * Request to fetch a plugin by id, sent without a token.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetPluginByIdRequestVo
    {
        [JsonProperty("pluginId")]
        public string PluginId { get; set; }

        public GetPluginByIdRequestVo(string pluginId)
        {
            PluginId = pluginId;
        }
        /// <summary>
        /// Chains to the string constructor, so 42 becomes "42".
        /// </summary>
        public GetPluginByIdRequestVo(int pluginId) : this(pluginId.ToString()) { }
    }
}
