/*
 * Request for member information, carrying only the inherited token.
 */
namespace Dorlatra.CyteLor.Vo.VIP
{
    public class GetMemberInfoRequestVo : WithTokenRequestVo
    {
        public GetMemberInfoRequestVo(string token) : base(token) { }
    }
}
