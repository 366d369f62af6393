/*
 * Describes a response whose data key holds an array of coin packages, each with id, name, decimal
 * price, coin quantity, memo and tip, next to the inherited code, success and message.
 */
using Dorlatra.CyteLor.Helpers;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.VIP
{
    public class GetCoinPackageListResponseDto : BaseResponseDto
    {
        public class CoinPackageInfo
        {
            /// <summary>
            /// Package ID
            /// </summary>
            [JsonProperty("id")]
            public string Id { get; set; }

            /// <summary>
            /// 套餐名称
            /// </summary>
            [JsonProperty("packageName")]
            public string PackageName { get; set; }

            /// <summary>
            /// 价格
            /// </summary>
            [JsonProperty("packagePrice")]
            public decimal PackagePrice { get; set; }

            /// <summary>
            /// Coin 数量
            /// </summary>
            [JsonProperty("coinQuantity")]
            public decimal CoinQuantity { get; set; }

            /// <summary>
            /// 说明
            /// </summary>
            [JsonProperty("memo")]
            public string Memo { get; set; }

            /// <summary>
            /// 提示
            /// </summary>
            [JsonProperty("tip")]
            public string Tip { get; set; }

            /// <summary>
            /// Gives one package as indented JSON, which is handy when logging a single entry.
            /// </summary>
            public override string ToString()
            {
                return JsonHelper.ToJson2(this);
            }
        }

        /// <summary>
        /// Read from the JSON key data at the top level; the property stays null when that key is
        /// absent.
        /// </summary>
        [JsonProperty("data")]
        public CoinPackageInfo[] CoinPackages { get; set; }
    }
}
