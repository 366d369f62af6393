/*
 * Asks for the state of a payment order by its id, sending the token and payOrderId.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Pay
{
    public class GetPayOrderStateRequestVo : WithTokenRequestVo
    {
        public GetPayOrderStateRequestVo(string token, string payOrderId) :
            base(token)
        {
            this.PayOrderId = payOrderId;
        }

        [JsonProperty("payOrderId")] public string PayOrderId { get; set; }
    }
}
