/*
 * Holds a channel code with no token. ChannelCode has no JsonProperty, so ParameterHelper leaves
 * it out.
 */
namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetChannelPluginsRequestVo
    {
        public string ChannelCode { get; set; }

        public GetChannelPluginsRequestVo(string channelCode)
        {
            ChannelCode = channelCode;
        }
    }
}
