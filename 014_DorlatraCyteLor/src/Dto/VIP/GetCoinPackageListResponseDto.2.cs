/*
 * Coin package list: the data array fills CoinPackages through the converter's data tag. Each
 * package carries a name, price, coin quantity and text fields.
 */
using Dorlatra.CyteLor.Helpers;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.VIP
{
    public class GetCoinPackageListResponseDto : BaseResponseDto
    {
        [JsonProperty("data")]
        public CoinPackageInfo[] CoinPackages { get; set; }

        public class CoinPackageInfo
        {
            [JsonProperty("id")]
            public string Id { get; set; }
            [JsonProperty("packageName")]
            public string PackageName { get; set; }
            [JsonProperty("packagePrice")]
            public decimal PackagePrice { get; set; }
            [JsonProperty("coinQuantity")]
            public decimal CoinQuantity { get; set; }
            [JsonProperty("memo")]
            public string Memo { get; set; }
            [JsonProperty("tip")]
            public string Tip { get; set; }

            /// <summary>
            /// Returns the text JsonHelper.ToJson2 produces for this package, typed as
            /// CoinPackageInfo.
            /// </summary>
            public override string ToString()
            {
                return JsonHelper.ToJson2<CoinPackageInfo>(this);
            }
        }
    }
}
