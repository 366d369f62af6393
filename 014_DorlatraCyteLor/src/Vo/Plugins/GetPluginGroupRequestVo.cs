/*
 * Request for plugin groups, holding only the token passed to the base class.
 */
namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetPluginGroupRequestVo : WithTokenRequestVo
    {
        public GetPluginGroupRequestVo(string token) :
            base(token)
        {
        }
    }
}
