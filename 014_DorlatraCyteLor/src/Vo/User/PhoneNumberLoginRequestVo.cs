/*
 * Login request using a phone number, code and channel, each serialized under a camel-case key. No
 * password is sent.
 */
using Newtonsoft.Json;
namespace Dorlatra.CyteLor.Vo.User;
public class PhoneNumberLoginRequestVo
{
    private string _phoneNumber;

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

    /// <summary>
    /// The code takes the place of the password that LoginRequestVo sends. Both classes use the
    /// same phoneNumber and channel keys.
    /// </summary>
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
    /// Parameters follow the field order, and all values are stored without checks.
    /// </summary>
    public PhoneNumberLoginRequestVo(string phoneNumber, string code, string channel)
        : base()
    {
        PhoneNumber = phoneNumber;
        Code = code;
        Channel = channel;
    }
}
