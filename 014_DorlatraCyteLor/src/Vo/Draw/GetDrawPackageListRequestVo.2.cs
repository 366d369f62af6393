/*
 * Request for the draw package list, carrying only the inherited token.
 */
namespace Dorlatra.CyteLor.Vo.Draw
{
    public class GetDrawPackageListRequestVo : WithTokenRequestVo
    {

        public GetDrawPackageListRequestVo(string token) : base(token)
        {
        }
    }
}
