/*
 * Request to buy a draw package, sending the package id under "countPackageId" with the inherited
 * token.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Draw
{
    public class BuyDrawPackageRequestVo : WithTokenRequestVo
    {
        [JsonProperty("countPackageId")]
        public string CountPackageId { get; set; }

        public BuyDrawPackageRequestVo(string token, string countPackageId) : base(token)
        {
            CountPackageId = countPackageId;
        }
        /// <summary>
        /// Stores the int as its decimal string, so 7 becomes "7", the same form the string
        /// constructor gives.
        /// </summary>
        public BuyDrawPackageRequestVo(string token, int countPackageId) : base(token)
        {
            CountPackageId = countPackageId.ToString();
        }
    }
}
