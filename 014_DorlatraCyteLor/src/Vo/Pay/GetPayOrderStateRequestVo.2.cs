/*
 * Request for the state of a payment order, sending payOrderId with the inherited token.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Pay
{
    public class GetPayOrderStateRequestVo: WithTokenRequestVo
    {
        [JsonProperty("payOrderId")]
        public string PayOrderId { get; set; }

        public GetPayOrderStateRequestVo(string token, string payOrderId) : base(token)
        {
            PayOrderId = payOrderId;
        }
    }
}
