/*
 * Plugin publishing request. The constructor takes only the token, which the base keeps out of
 * JSON. Every plugin field must be set through its setter afterwards: the name, two text
 * descriptions, icon, type, two decimal amounts, URL and version.
 */
using Dorlatra.CyteLor.Enums;
using Newtonsoft.Json;
namespace Dorlatra.CyteLor.Vo.Plugins;
public class AddPluginRequestVo : WithTokenRequestVo
{
    private string _pluginName;

    private string _introduce;

    private string _iconUri;

    private PluginTypeEnum _pluginType;

    private decimal _starsCoin;

    private decimal _starsStone;

    private string _intro;

    private string _url;

    private string _version;

    [JsonProperty("pluginName")]
    public string PluginName
    {
        get
        {
            return _pluginName;
        }
        set
        {
            _pluginName = value;
        }
    }

    /// <summary>
    /// Introduce and Intro are separate fields with the keys introduce and intro, and setting one
    /// does not fill the other.
    /// </summary>
    [JsonProperty("introduce")]
    public string Introduce
    {
        get
        {
            return _introduce;
        }
        set
        {
            _introduce = value;
        }
    }

    /// <summary>
    /// IconUri is sent under the key icon, not iconUri.
    /// </summary>
    [JsonProperty("icon")]
    public string IconUri
    {
        get
        {
            return _iconUri;
        }
        set
        {
            _iconUri = value;
        }
    }

    /// <summary>
    /// With default Newtonsoft settings, the enum is written as its integer value rather than its
    /// name.
    /// </summary>
    [JsonProperty("pluginType")]
    public PluginTypeEnum PluginType
    {
        get
        {
            return _pluginType;
        }
        set
        {
            _pluginType = value;
        }
    }

    /// <summary>
    /// StarsCoin and StarsStone default to 0 when unset and are serialized as JSON numbers. Using
    /// decimal keeps fractional amounts exact.
    /// </summary>
    [JsonProperty("starsCoin")]
    public decimal StarsCoin
    {
        get
        {
            return _starsCoin;
        }
        set
        {
            _starsCoin = value;
        }
    }

    [JsonProperty("starsStone")]
    public decimal StarsStone
    {
        get
        {
            return _starsStone;
        }
        set
        {
            _starsStone = value;
        }
    }

    [JsonProperty("intro")]
    public string Intro
    {
        get
        {
            return _intro;
        }
        set
        {
            _intro = value;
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

    /// <summary>
    /// Leaves all plugin fields at their defaults: strings are null, amounts are 0 and PluginType
    /// holds the enum's zero value.
    /// </summary>
    public AddPluginRequestVo(string token)
        : base(token)
    {
    }
}
