/*
 * Carries a channel code for a plugin lookup, and unlike most requests here it takes no token.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetChannelPluginsRequestVo
    {
        public GetChannelPluginsRequestVo(string channelCode)
        {
            this.ChannelCode = channelCode;
        }

        public string ChannelCode { get; set; }
    }
}
