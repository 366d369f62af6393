/*
 * Request to register a software release with version, URL, name and channel. SoftwareName is
 * "Dorlatra" unless it is reassigned, and Channel is sent under "tag", the same key
 * GetChannelLatestVersionRequestVo uses.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class AddSoftwareRequestVo : WithTokenRequestVo
    {
        [JsonProperty("version")]
        public string Version { get; set; }
        [JsonProperty("url")]
        public string Url { get; set; }
        [JsonProperty("softwareName")]
        public string SoftwareName { get; set; } = "Dorlatra";
        /// <summary>
        /// 项目的销售渠道标记
        /// </summary>
        [JsonProperty("tag")]
        public string Channel { get; set; } = "dorlatra";

        public AddSoftwareRequestVo(string token, string version, string url, string channel) : base(token)
        {
            Version = version;
            Url = url;
            Channel = channel;
        }
    }
}
