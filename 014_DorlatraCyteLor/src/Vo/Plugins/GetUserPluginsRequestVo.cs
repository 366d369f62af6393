/*
 * Request for a user's plugins. It carries nothing beyond the token.
 */
namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetUserPluginsRequestVo : WithTokenRequestVo
    {
        public GetUserPluginsRequestVo(string token) :
            base(token)
        {
        }
    }
}
