/*
 * Asks for the latest version on a channel. It is sent without a token, as a single field under
 * the key tag.
 */
using Newtonsoft.Json;
namespace Dorlatra.CyteLor.Vo.Plugins;
public class GetChannelLatestVersionRequestVo
{
    private string _channel;

    [JsonProperty("tag")]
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

    public GetChannelLatestVersionRequestVo(string channel)
        : base()
    {
        Channel = channel;
    }
}
