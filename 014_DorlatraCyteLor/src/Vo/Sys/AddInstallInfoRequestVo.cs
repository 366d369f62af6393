/*
 * Install-tracking request with a device code, a channel code and a version. All three come from
 * the constructor, and the request carries no token.
 */
using Newtonsoft.Json;
namespace Dorlatra.CyteLor.Vo.Sys;
public class AddInstallInfoRequestVo
{
    private string _deviceCode;

    private string _channelCode;

    private string _version;

    /// <summary>
    /// DeviceCode is written under the key macAddress, so whatever string the caller passes is sent
    /// as that field.
    /// </summary>
    [JsonProperty("macAddress")]
    public string DeviceCode
    {
        get
        {
            return _deviceCode;
        }
        set
        {
            _deviceCode = value;
        }
    }

    [JsonProperty("channelCode")]
    public string ChannelCode
    {
        get
        {
            return _channelCode;
        }
        set
        {
            _channelCode = value;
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
    /// Arguments come in the order device code, channel code, version, and are stored as given.
    /// </summary>
    public AddInstallInfoRequestVo(string deviceCode, string channelCode, string version)
        : base()
    {
        DeviceCode = deviceCode;
        ChannelCode = channelCode;
        Version = version;
    }
}
