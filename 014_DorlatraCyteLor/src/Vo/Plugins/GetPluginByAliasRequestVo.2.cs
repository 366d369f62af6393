/*
 * Request to look up a plugin by its alias, with the inherited token.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetPluginByAliasRequestVo : WithTokenRequestVo
    {
        [JsonProperty("alias")]
        public string Alias { get; set; }

        public GetPluginByAliasRequestVo(string token, string alias) : base(token)
        {
            Alias = alias;
        }
    }
}
