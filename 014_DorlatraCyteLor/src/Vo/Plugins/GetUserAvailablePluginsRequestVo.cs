/*
 * Request for the plugins available to a user, holding only the token passed to the base class.
 */
namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetUserAvailablePluginsRequestVo : WithTokenRequestVo
    {
        public GetUserAvailablePluginsRequestVo(string token) :
            base(token)
        {
        }
    }
}
