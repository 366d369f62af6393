/*
 * Request to create a membership payment order; the long vipCode and amount are stored as strings,
 * so an amount of 1999 becomes "1999".
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Pay
{
    public class CreateMemberPayOrderRequestVo : WithTokenRequestVo
    {

        [JsonProperty("vipCode")]
        public string VIPCode { get; set; }
        [JsonProperty("amount")]
        public string Amount { get; set; }

        public CreateMemberPayOrderRequestVo(string token, long vipCode, long amount) : base(token)
        {
            VIPCode = vipCode.ToString();
            Amount = amount.ToString();
        }
    }
}
