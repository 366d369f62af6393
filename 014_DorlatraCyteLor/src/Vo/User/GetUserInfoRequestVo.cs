/*
 * Holds only a token with no JSON attribute, so Newtonsoft writes it under the property name
 * Token.
 */
namespace Dorlatra.CyteLor.Vo.User;

public class GetUserInfoRequestVo
{
    private string _token;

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

    public GetUserInfoRequestVo(string token)
        : base()
    {
        Token = token;
    }
}
