/*
 * Request for the user's available plugins, carrying only the token.
 */
namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetUserAvailablePluginsRequestVo : WithTokenRequestVo
    {
        public GetUserAvailablePluginsRequestVo(string token) : base(token) { }
    }
}
