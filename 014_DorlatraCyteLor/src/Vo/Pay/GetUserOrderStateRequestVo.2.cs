/*
 * Request for a user order's state; the constructor's mchOrderId is sent under the key "orderId".
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Pay
{
    public class GetUserOrderStateRequestVo: WithTokenRequestVo
    {
        [JsonProperty("orderId")]
        public string OrderId { get; set; }

        public GetUserOrderStateRequestVo(string token, string mchOrderId) : base(token)
        {
            OrderId = mchOrderId;
        }
    }
}
