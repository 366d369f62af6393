/*
 * Password change request that pairs a phone number with a code and the new password. It carries
 * no token, only these three fields under phoneNumber, code and newPassword.
 */
using Newtonsoft.Json;
namespace Dorlatra.CyteLor.Vo.User;
public class ModifyPasswordRequestVo
{
    private string _phoneNumber;

    private string _code;

    private string _newPassword;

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

    [JsonProperty("newPassword")]
    public string NewPassword
    {
        get
        {
            return _newPassword;
        }
        set
        {
            _newPassword = value;
        }
    }

    /// <summary>
    /// Arguments come in the order phone number, code, new password. All three are strings, so
    /// passing them in the wrong order compiles silently, and the values are stored unchecked.
    /// </summary>
    public ModifyPasswordRequestVo(string phoneNumber, string code, string newPassword)
        : base()
    {
        PhoneNumber = phoneNumber;
        Code = code;
        NewPassword = newPassword;
    }
}
