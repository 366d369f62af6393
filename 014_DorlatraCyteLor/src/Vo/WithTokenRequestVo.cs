/*
 * Base for requests that carry a session token. The token is held in memory, but JsonIgnore keeps
 * it out of serialized bodies.
 */
using Newtonsoft.Json;
namespace Dorlatra.CyteLor.Vo;
public class WithTokenRequestVo
{
    private string _token;

    [JsonIgnore]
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
   

    public WithTokenRequestVo(string token)
        : base()
    {
        Token = token;
    }
}
