/*
 * Holds a token directly rather than through WithTokenRequestVo.
 */
namespace Dorlatra.CyteLor.Vo.User
{
    public class GetUserInfoRequestVo
    {
        public string Token { get; set; }

        public GetUserInfoRequestVo(string token)
        {
            Token = token;
        }
    }
}
