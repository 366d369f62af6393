/*
 * Avatar change request carrying a URL and a token, serialized under avatarUrl and token.
 */
using Newtonsoft.Json;
namespace Dorlatra.CyteLor.Vo.User;
public class ModifyAvatarRequestVo
{
    private string _avatarUrl;
    private string _token;
    [JsonProperty("avatarUrl")]
    public string AvatarUrl
    {
        get
        {
            return _avatarUrl;
        }
        set
        {
            _avatarUrl = value;
        }
    }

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

    /// <summary>
    /// This constructor leaves both properties null. Callers must set AvatarUrl and Token through
    /// the setters before sending.
    /// </summary>
    public ModifyAvatarRequestVo()
        : base()
    {
    }
}
