/*
 * Registration request serialized with the keys phoneNumber, password, openId, username, code and
 * channel. The constructor fills four of them and leaves Password and OpenId null until they are
 * set through their setters.
 */
using Newtonsoft.Json;
namespace Dorlatra.CyteLor.Vo.User;
public class RegisterRequestVo
{
    private string _phoneNumber;

    private string _password;

    private string _openId;

    private string _userName;

    private string _code;

    private string _channel;

    [JsonProperty("phoneNumber")]
    public string PhoneNumber
    {
        get
        {
            return _phoneNumber;
        }
        set
        {
            _phoneNumber = value;
        }
    }

    [JsonProperty("password")]
    public string Password
    {
        get
        {
            return _password;
        }
        set
        {
            _password = value;
        }
    }

    [JsonProperty("openId")]
    public string OpenId
    {
        get
        {
            return _openId;
        }
        set
        {
            _openId = value;
        }
    }

    /// <summary>
    /// The JSON key is the all-lowercase username, unlike userName in ModifyUserNameRequestVo, so
    /// the two are not interchangeable on the wire.
    /// </summary>
    [JsonProperty("username")]
    public string UserName
    {
        get
        {
            return _userName;
        }
        set
        {
            _userName = value;
        }
    }

    [JsonProperty("code")]
    public string Code
    {
        get
        {
            return _code;
        }
        set
        {
            _code = value;
        }
    }


    [JsonProperty("channel")]
    public string Channel
    {
        get
        {
            return _channel;
        }
        set
        {
            _channel = value;
        }
    }

    /// <summary>
    /// Takes the phone number, user name, code and channel in that order. To register with a
    /// password or an open id, assign those properties after construction.
    /// </summary>
    public RegisterRequestVo(string phoneNumber, string userName, string code, string channel)
        : base()
    {
        PhoneNumber = phoneNumber;
        UserName = userName;
        Code = code;
        Channel = channel;
    }
}
