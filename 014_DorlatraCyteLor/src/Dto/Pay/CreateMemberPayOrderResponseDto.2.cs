using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Pay
{
    public class CreateMemberPayOrderResponseDto : BaseResponseDto
    {
        [JsonProperty("mchOrderId")]
        public string MchOrderId { get; set; }
        [JsonProperty("payUrl")]
        public string PayUrl { get; set; }
        [JsonProperty("payOrderId")]
        public string PayOrderId { get; set; }
    }
}
