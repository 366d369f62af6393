/*
 * Request for the common plugins, holding only the token that the constructor passes to the base
 * class.
 */
namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetCommonPluginsRequestVo : WithTokenRequestVo
    {
        public GetCommonPluginsRequestVo(string token) :
            base(token)
        {
        }
    }
}
