/*
 * Software publishing request. The inherited token is kept out of JSON, and the body carries
 * softwareName, version, url and tag.
 */
using Newtonsoft.Json;
namespace Dorlatra.CyteLor.Vo.Plugins;
public class AddSoftwareRequestVo : WithTokenRequestVo
{
    private string _softwareName;

    private string _version;

    private string _url;

    private string _channel;

    [JsonProperty("softwareName")]
    public string SoftwareName
    {
        get
        {
            return _softwareName;
        }
        set
        {
            _softwareName = value;
        }
    }

    [JsonProperty("version")]
    public string Version
    {
        get
        {
            return _version;
        }
        set
        {
            _version = value;
        }
    }

    [JsonProperty("url")]
    public string Url
    {
        get
        {
            return _url;
        }
        set
        {
            _url = value;
        }
    }

    /// <summary>
    /// Channel is serialized under the key tag, the same key GetChannelLatestVersionRequestVo uses.
    /// </summary>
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

    public AddSoftwareRequestVo(string token, string version, string url, string channel)
        : base(token)
    {
        // SoftwareName is fixed here, and no parameter can change it. Channel ends up holding the
        // channel argument, because its setter runs after this direct field assignment.
        _softwareName = "Dorlatra";
        _channel = "dorlatra";
        Version = version;
        Url = url;
        Channel = channel;
    }
}
