/*
 * Request for the user's total, holding only the token passed to the base class.
 */
namespace Dorlatra.CyteLor.Vo.Draw
{
    public class GetUserTotalRequestVo : WithTokenRequestVo
    {
        public GetUserTotalRequestVo(string token) :
            base(token)
        {
        }
    }
}
