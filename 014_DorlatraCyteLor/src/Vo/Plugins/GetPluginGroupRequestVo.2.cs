/*
 * Defines a request type whose only data is a token passed to its base constructor.
 */
namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetPluginGroupRequestVo : WithTokenRequestVo
    {

        public GetPluginGroupRequestVo(string token) : base(token) { }
    }
}
