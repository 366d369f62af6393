/*
 * Carries a uuid and a channel for a WeChat login. The constructor sets both, and they are
 * serialized under the lowercase keys uuid and channel.
 */
using Newtonsoft.Json;
namespace Dorlatra.CyteLor.Vo.Wx;
public class WechatOpenIdLoginRequestVo
{
    private string _uuid;

    private string _channel;

    [JsonProperty("uuid")]
    public string UUID
    {
        get
        {
            return _uuid;
        }
        set
        {
            _uuid = value;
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
    /// Both arguments are stored exactly as given, with no checks.
    /// </summary>
    public WechatOpenIdLoginRequestVo(string uuid, string channel)
        : base()
    {
        UUID = uuid;
        Channel = channel;
    }
}
