/*
 * Reports an order's amounts and state. Amounts are decimal, which avoids binary rounding.
 * OrderState is a string, so the numeric codes in its comment are not mapped here and the raw text
 * must be compared.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Pay
{
    public class GetUserOrderStateResponseDto : BaseResponseDto
    {
        /// <summary>
        /// 订单金额
        /// </summary>
        [JsonProperty("orderAmount")]
        public decimal OrderAmount { get; set; }

        /// <summary>
        /// 实际支付金额
        /// </summary>
        [JsonProperty("actualPayment")]
        public decimal ActualPayment { get; set; }

        /// <summary>
        /// 订单状态: 'fail':1,'none':0,'refund':4,'response':3,'success':2,'withhold':5
        /// </summary>
        [JsonProperty("orderState")]
        public string OrderState { get; set; }
    }
}
