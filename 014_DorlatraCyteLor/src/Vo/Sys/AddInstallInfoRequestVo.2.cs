/*
 * Request that reports an installation with a device code, channel code and version, sent without
 * a token. DeviceCode goes out under the key "macAddress".
 */
using Newtonsoft.Json;
using System;

namespace Dorlatra.CyteLor.Vo.Sys
{
    public class AddInstallInfoRequestVo
    {
        [JsonProperty("macAddress")]
        public string DeviceCode { get; set; }
        [JsonProperty("channelCode")]
        public string ChannelCode { get; set; }
        [JsonProperty("version")]
        public string Version { get; set; }

        public AddInstallInfoRequestVo(string deviceCode, string channelCode, string version)
        {
            DeviceCode = deviceCode;
            ChannelCode = channelCode;
            Version = version;
        }
    }
}
