using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Pay
{
    public class GetUserOrderStateResponseDto: BaseResponseDto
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
        /// 订单状态 0:未支付 1:已支付 99:已取消
        /// </summary>
        [JsonProperty("orderState")]
        public string OrderState { get; set; }
    }
}
