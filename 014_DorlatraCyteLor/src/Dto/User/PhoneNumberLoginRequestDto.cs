using Dorlatra.CyteLor.Attributes;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.User
{
    /// <summary>
    /// 号码登录返回
    /// </summary>
    [ModelHasChecked]
    public class PhoneNumberLoginRequestDto : BaseResponseDto
    {
        /// <summary>
        /// 令牌
        /// </summary>
        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }
    }
}
