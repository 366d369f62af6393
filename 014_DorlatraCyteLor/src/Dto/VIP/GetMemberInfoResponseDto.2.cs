/*
 * Membership details read by the converter from a data object: ids, name, type, opening method,
 * state, and open and expiry dates.
 */
using Newtonsoft.Json;
using System;

namespace Dorlatra.CyteLor.Dto.VIP
{
    public class GetMemberInfoResponseDto : BaseResponseDto
    {
        [JsonProperty("memberId")]
        public String MemberId { get; set; }
        [JsonProperty("memberName")]
        public String MemberName { get; set; }
        [JsonProperty("memberType")]
        public String MemberType { get; set; }
        [JsonProperty("openWay")]
        public String OpenWay { get; set; }
        [JsonProperty("state")]
        public String State { get; set; }
        [JsonProperty("userId")]
        public String UserId { get; set; }
        /// <summary>
        /// Both dates must be parseable by Json.NET; missing keys leave DateTime.MinValue.
        /// </summary>
        [JsonProperty("openDate")]
        public DateTime OpenDate { get; set; }
        [JsonProperty("expiredDate")]
        public DateTime ExpiredDate { get; set; }
    }
}
