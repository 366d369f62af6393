/*
 * Token-only request that inherits the token, which the base keeps out of JSON.
 */
namespace Dorlatra.CyteLor.Vo.VIP;
public class GetCoinPackageListRequestVo : WithTokenRequestVo
{
    public GetCoinPackageListRequestVo(string token)
        : base(token)
    {
    }
}
