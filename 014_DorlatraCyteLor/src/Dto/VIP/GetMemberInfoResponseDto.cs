using System;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.VIP
{
    /// <summary>
    /// 针对成员信息
    /// </summary>
    public class GetMemberInfoResponseDto : BaseResponseDto
    {
        /// <summary>
        /// 成员唯一标识
        /// </summary>
        [JsonProperty("memberId")]
        public string MemberId { get; set; }

        /// <summary>
        /// 成员昵称
        /// </summary>
        [JsonProperty("memberName")]
        public string MemberName { get; set; }

        /// <summary>
        /// 成员类型
        /// </summary>
        [JsonProperty("memberType")]
        public string MemberType { get; set; }

        /// <summary>
        /// 开通方式
        /// </summary>
        [JsonProperty("openWay")]
        public string OpenWay { get; set; }

        /// <summary>
        /// 成员状态，ENABLE为正常可用，EXPIRED为过期
        /// </summary>
        [JsonProperty("state")]
        public string State { get; set; }

        /// <summary>
        /// 用户唯一标识
        /// </summary>
        [JsonProperty("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// 成员开通日期
        /// </summary>
        [JsonProperty("openDate")]
        public DateTime OpenDate { get; set; }

        /// <summary>
        /// 成员到期日期
        /// </summary>
        [JsonProperty("expiredDate")]
        public DateTime ExpiredDate { get; set; }
    }
}
