/*
 * Looks up a plugin by its alias, sending the token and the alias under the JSON name alias.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetPluginByAliasRequestVo : WithTokenRequestVo
    {
        public GetPluginByAliasRequestVo(string token, string alias) :
            base(token)
        {
            this.Alias = alias;
        }

        [JsonProperty("alias")] public string Alias { get; set; }
    }
}
