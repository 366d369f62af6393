/*
 * Buys a drawing package. As with the coin order, the package id may be given as a string or an
 * int.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Draw
{
    public class BuyDrawPackageRequestVo : WithTokenRequestVo
    {
        public BuyDrawPackageRequestVo(string token, string countPackageId) :
            base(token)
        {
            this.CountPackageId = countPackageId;
        }

        public BuyDrawPackageRequestVo(string token, int countPackageId) :
            base(token)
        {
            // The int form is turned into text, so 5 is sent as "5", the same as passing the
            // string "5".
            this.CountPackageId = countPackageId.ToString();
        }

        [JsonProperty("countPackageId")] public string CountPackageId { get; set; }
    }
}
