/*
 * Request for common plugins, carrying only the inherited token.
 */
namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetCommonPluginsRequestVo : WithTokenRequestVo
    {
        public GetCommonPluginsRequestVo(string token) : base(token) { }
    }
}
