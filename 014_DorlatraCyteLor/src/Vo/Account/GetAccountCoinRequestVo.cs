/*
 * Request for the account coin balance, carrying only the token.
 */
namespace Dorlatra.CyteLor.Vo.Account
{
    public class GetAccountCoinRequestVo : WithTokenRequestVo
    {
        public GetAccountCoinRequestVo(string token) :
            base(token)
        {
        }
    }
}
