/*
 * Request for the coin package list, carrying only the token.
 */
namespace Dorlatra.CyteLor.Vo.VIP
{
    public class GetCoinPackageListRequestVo : WithTokenRequestVo
    {
        public GetCoinPackageListRequestVo(string token) : base(token) { }
    }
}
