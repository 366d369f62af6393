/*
 * Request to add a plugin. The constructor sets only the token; every other field is assigned
 * afterwards. IconUri is sent under "icon", and "introduce" and "intro" are separate keys.
 * StarsCoin and StarsStone are decimals, so they default to 0 and are always present.
 */
using Dorlatra.CyteLor.Enums;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class AddPluginRequestVo : WithTokenRequestVo
    {
        [JsonProperty("pluginName")]
        public string PluginName { get; set; }
        [JsonProperty("introduce")]
        public string Introduce { get; set; }
        [JsonProperty("icon")]
        public string IconUri { get; set; }
        [JsonProperty("pluginType")]
        public PluginTypeEnum PluginType { get; set; }
        [JsonProperty("starsCoin")]
        public decimal StarsCoin { get; set; }
        [JsonProperty("starsStone")]
        public decimal StarsStone { get; set; }
        [JsonProperty("intro")]
        public string Intro { get; set; }
        [JsonProperty("url")]
        public string Url { get; set; }
        [JsonProperty("version")]
        public string Version { get; set; }

        public AddPluginRequestVo(string token) : base(token)
        {
        }
    }
}
