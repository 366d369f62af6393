/*
 * Token-only request whose serialized body holds no token, because the base ignores it.
 */
namespace Dorlatra.CyteLor.Vo.VIP;
public class GetMemberInfoRequestVo : WithTokenRequestVo
{
    public GetMemberInfoRequestVo(string token)
        : base(token)
    {
    }
}
