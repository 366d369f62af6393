/*
 * Request for the user total in the draw area, carrying only the token.
 */
namespace Dorlatra.CyteLor.Vo.Draw
{
    public class GetUserTotalRequestVo : WithTokenRequestVo
    {
        public GetUserTotalRequestVo(string token) : base(token)
        {
        }
    }
}
