/*
 * Request for the list of drawing packages, carrying only the token.
 */
namespace Dorlatra.CyteLor.Vo.Draw
{
    public class GetDrawPackageListRequestVo : WithTokenRequestVo
    {
        public GetDrawPackageListRequestVo(string token) :
            base(token)
        {
        }
    }
}
