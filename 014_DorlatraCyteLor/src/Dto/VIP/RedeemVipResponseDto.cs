using Newtonsoft.Json;
using System;

namespace Dorlatra.CyteLor.Dto.VIP
{
    /// <summary>
    /// 兑换VIP返回
    /// </summary>
    public class RedeemVipResponseDto : BaseResponseDto
    {
        /// <summary>
        /// 到期日期
        /// </summary>
        [JsonProperty(PropertyName = "expiredDate")]
        public DateTime ExpiredDate { get; set; }

        /// <summary>
        /// 提示
        /// </summary>
        [JsonProperty(PropertyName = "tip")]
        public string Tip { get; set; }
    }
}
