/*
 * Request for a channel's latest version, sent without a token; Channel goes out under the key
 * "tag".
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetChannelLatestVersionRequestVo
    {
        /// <summary>
        /// 渠道 tag
        /// </summary>
        [JsonProperty("tag")]
        public string Channel { get; set; }

        public GetChannelLatestVersionRequestVo(string channel)
        {
            Channel = channel;
        }
    }
}
