/*
 * Request for the user's own plugins, carrying only the token.
 */
namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetUserPluginsRequestVo : WithTokenRequestVo
    {
        public GetUserPluginsRequestVo(string token) : base(token) { }
    }
}
