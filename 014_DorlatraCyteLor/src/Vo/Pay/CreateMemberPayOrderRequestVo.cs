/*
 * Creates a membership payment order from a VIP code and an amount, both taken as longs.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Pay
{
    public class CreateMemberPayOrderRequestVo : WithTokenRequestVo
    {
        public CreateMemberPayOrderRequestVo(string token, long vipCode, long amount) :
            base(token)
        {
            // Both longs are stored as strings, so an amount of 30 is sent as "30".
            this.VIPCode = vipCode.ToString();
            this.Amount = amount.ToString();
        }

        [JsonProperty("vipCode")] public string VIPCode { get; set; }

        [JsonProperty("amount")] public string Amount { get; set; }
    }
}
