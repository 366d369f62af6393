/*
 * Request for the account coin query, carrying only the inherited token.
 */
namespace Dorlatra.CyteLor.Vo.Account
{
    public class GetAccountCoinRequestVo : WithTokenRequestVo
    {
        public GetAccountCoinRequestVo(string token) : base(token)
        {
        }
    }
}
