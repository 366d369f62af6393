/*
 * VIP list request holding its own token under the "token" key.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.VIP
{
    public class GetVIPListRequestVo
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        public GetVIPListRequestVo(string token)
        {
            Token = token;
        }
    }
}
