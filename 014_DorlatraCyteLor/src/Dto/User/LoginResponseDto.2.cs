/*
 * Token is read from inside an object data, and stays null for any other data.
 */
using Dorlatra.CyteLor.Attributes;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.User
{
    [ModelHasChecked]
    public class LoginResponseDto : BaseResponseDto
    {
        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
