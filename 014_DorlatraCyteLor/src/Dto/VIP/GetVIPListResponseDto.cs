using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.VIP
{
    /// <summary>
    /// 获取VIP列表返回
    /// </summary>
    public class GetVIPListResponseDto : BaseResponseDto
    {
        /// <summary>
        /// VIP列表信息
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public VIPInfo[] VIPInfos { get; set; }

        /// <summary>
        /// VIP信息
        /// </summary>
        public class VIPInfo
        {
            /// <summary>
            /// VIP的唯一编码
            /// </summary>
            [JsonProperty(PropertyName = "vipCode")]
            public long VIPCode { get; set; }


            /// <summary>
            /// VIP信息名称
            /// </summary>
            [JsonProperty(PropertyName = "vipName")]
            public string VIPName { get; set; }

            /// <summary>
            /// VIP的价格，单位 元
            /// </summary>
            [JsonProperty(PropertyName = "vipPrice")]
            public decimal VIPPrice { get; set; }

            /// <summary>
            /// VIP的折扣价格
            /// </summary>
            [JsonProperty(PropertyName = "discount")]
            public decimal Discount { get; set; }

            /// <summary>
            /// 主题颜色
            /// </summary>
            [JsonProperty(PropertyName = "themeColor")]
            public string ThemeColor { get; set; }

            /// <summary>
            /// 折扣说明
            /// </summary>
            [JsonProperty(PropertyName = "discountDesc")]
            public string DiscountDesc { get; set; }

            /// <summary>
            /// 折扣金额
            /// </summary>
            [JsonProperty(PropertyName = "discountPrice")]
            public decimal DiscountPrice { get; set; }

            /// <summary>
            /// 备注
            /// </summary>
            [JsonProperty(PropertyName = "memo")]
            public string Memo { get; set; }

            /// <summary>
            /// 天数
            /// </summary>
            [JsonProperty(PropertyName = "day")]
            public double Days { get; set; }

            /// <summary>
            /// 描述列表
            /// </summary>
            [JsonProperty(PropertyName = "descList")]
            public VIPDetailInfo[] DescList { get; set; }

            /// <summary>
            /// 转换为 JSON 格式字符串
            /// </summary>
            /// <returns></returns>
            public override string ToString() => Helpers.JsonHelper.ToJson2(this);
        }
        /// <summary>
        /// VIP/续费会员 描述信息
        /// </summary>
        public class VIPDetailInfo
        {
            /// <summary>
            /// VIP描述ID
            /// </summary>
            [JsonProperty(PropertyName = "descId")]
            public long DescriptionId { get; set; }

            /// <summary>
            /// VIP描述文本内容
            /// </summary>
            [JsonProperty(PropertyName = "descText")]
            public string DescriptionText { get; set; }

            /// <summary>
            /// VIP ID
            /// </summary>
            [JsonProperty(PropertyName = "vipId")]
            public long VIPId { get; set; }
        }
    }
}
