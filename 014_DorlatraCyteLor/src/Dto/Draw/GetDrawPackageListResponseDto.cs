/*
 * Draw package list: the data array fills Packages through the converter's data tag.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Draw
{
    public class GetDrawPackageListResponseDto : BaseResponseDto
    {
        [JsonProperty("data")]
        public DrawPackageDto[] Packages { get; set; }

        public class DrawPackageDto
        {
            [JsonProperty("id")]
            public int Id { get; set; }
            /// <summary>
            /// The JSON key total feeds DrawCount.
            /// </summary>
            [JsonProperty("total")]
            public int DrawCount { get; set; }
            [JsonProperty("coinPrice")]
            public decimal CoinPrice { get; set; }
            [JsonProperty("memo")]
            public string Memo { get; set; }
        }
    }
}
