/*
 * Standalone token request. Unlike the shared base class, it does serialize its token, under the
 * key token.
 */
using Newtonsoft.Json;
namespace Dorlatra.CyteLor.Vo.VIP;
public class GetVIPListRequestVo
{
    private string _token;

    [JsonProperty("token")]
    public string Token
    {
        get
        {
            return _token;
        }
        set
        {
            _token = value;
        }
    }

    public GetVIPListRequestVo(string token)
        : base()
    {
        Token = token;
    }
}
