/*
 * Password login request. The constructor fills the phone number, password and channel, and each
 * is serialized under its camel-case key.
 */
using Newtonsoft.Json;
namespace Dorlatra.CyteLor.Vo.User;
public class LoginRequestVo
{
    private string _phoneNumber;

    private string _password;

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
    /// All three values are stored exactly as passed, and nothing here trims or checks them. Any
    /// formatting the service expects must happen before construction, and since all three are
    /// strings, swapped arguments still compile.
    /// </summary>
    public LoginRequestVo(string phoneNumber, string password, string channel)
        : base()
    {
        PhoneNumber = phoneNumber;
        Password = password;
        Channel = channel;
    }
}
