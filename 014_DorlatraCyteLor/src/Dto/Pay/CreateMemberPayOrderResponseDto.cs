/*
 * Holds the reply to creating a membership payment order: the caller's merchant order id echoed
 * back, the payment URL, and the payment side's order id, all kept as strings.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Pay
{
    public class CreateMemberPayOrderResponseDto : BaseResponseDto
    {
        /// <summary>
        /// 商户订单 是调用方传入的
        /// </summary>
        [JsonProperty("mchOrderId")]
        public string MchOrderId { get; set; }

        /// <summary>
        /// 支付url地址
        /// </summary>
        [JsonProperty("payUrl")]
        public string PayUrl { get; set; }

        /// <summary>
        /// 是179小程序返回的订单号
        /// </summary>
        [JsonProperty("payOrderId")]
        public string PayOrderId { get; set; }
    }
}
