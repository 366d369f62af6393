/*
 * VIP plan list: the data array becomes VIPInfos through the converter's data tag. Each plan
 * carries prices, a theme colour, a day count and nested VIPDetailInfo description lines.
 */
using Dorlatra.CyteLor.Helpers;
using Newtonsoft.Json;
using System;

namespace Dorlatra.CyteLor.Dto.VIP
{
    public class GetVIPListResponseDto : BaseResponseDto
    {
        [JsonProperty("data")]
        public VIPInfo[] VIPInfos { get; set; }


        public class VIPDetailInfo
        {
            [JsonProperty("descId")]
            public long DescriptionId { get; set; }
            [JsonProperty("descText")]
            public string DescriptionText { get; set; }
            [JsonProperty("vipId")]
            public long VIPId { get; set; }
        }
        public class VIPInfo
        {
            [JsonProperty("vipCode")]
            public long VIPCode { get; set; }
            [JsonProperty("vipName")]
            public string VIPName { get; set; }
            /// <summary>
            /// 当前会员价
            /// </summary>
            [JsonProperty("vipPrice")]
            public decimal VIPPrice { get; set; }
            /// <summary>
            /// 原价
            /// </summary>
            [JsonProperty("discount")]
            public decimal Discount { get; set; }
            /// <summary>
            /// 背景色
            /// #e8d5af, #daa162, #e69e7f, #d69273
            /// </summary>
            [JsonProperty("themeColor")]
            public String ThemeColor { get; set; }
            [JsonProperty("discountDesc")]
            public String DiscountDesc { get; set; }
            [JsonProperty("discountPrice")]
            public decimal DiscountPrice { get; set; }
            [JsonProperty("memo")]
            public String Memo { get; set; }

            /// <summary>
            /// Days is a double, so a fractional day count from the server is kept.
            /// </summary>
            [JsonProperty("day")]
            public double Days { get; set; }
            /// <summary>
            /// descList is an array of VIPDetailInfo; a missing key leaves DescList null.
            /// </summary>
            [JsonProperty("descList")]
            public VIPDetailInfo[] DescList { get; set; }

            /// <summary>
            /// Delegates to JsonHelper.ToJson2, so the text format follows that helper.
            /// </summary>
            public override string ToString()
            {
                return JsonHelper.ToJson2(this);
            }
        }
    }
}
