/*
 * Asks for the state of a user's order.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Pay
{
    public class GetUserOrderStateRequestVo : WithTokenRequestVo
    {
        public GetUserOrderStateRequestVo(string token, string mchOrderId) :
            base(token)
        {
            // The constructor's mchOrderId argument is sent under the JSON name orderId.
            this.OrderId = mchOrderId;
        }

        [JsonProperty("orderId")] public string OrderId { get; set; }
    }
}
