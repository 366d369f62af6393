/*
 * Base class for token-carrying requests. Token is left out of JSON, but ParameterHelper still
 * emits it under the key "token".
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo {
    public class WithTokenRequestVo {
        [JsonIgnore]
        [JsonProperty("token")]
        public string Token { get; set; }

        public WithTokenRequestVo(string token) {
            Token = token;
        }
    }
}
