/*
 * Holds the reply to creating a coin payment order: the caller's own merchant order id echoed
 * back, a payment URL to open in a browser, and the payment side's order id, all as strings.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Pay
{
    public class CreateCoinPayOrderResponseDto : BaseResponseDto
    {
        /// <summary>
        /// 商户订单 是调用方传入的
        /// </summary>
        [JsonProperty("mchOrderId")]
        public string MchOrderId { get; set; }

        /// <summary>
        /// 支付url地址，在浏览器中调用，返回数据格式见接口返回参数
        /// </summary>
        [JsonProperty("payUrl")]
        public string PayUrl { get; set; }

        /// <summary>
        /// 179小程序返回的订单号
        /// </summary>
        [JsonProperty("payOrderId")]
        public string PayOrderId { get; set; }
    }
}
