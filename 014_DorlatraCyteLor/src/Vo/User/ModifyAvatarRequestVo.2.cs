/*
 * Avatar change request with fields set after construction; Token here has a JsonProperty and no
 * JsonIgnore, so it stays in JSON output.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.User
{
    public class ModifyAvatarRequestVo
    {

        [JsonProperty("avatarUrl")]
        public string AvatarUrl { get; set; }
        [JsonProperty("token")]
        public string Token { get; set; }

        public ModifyAvatarRequestVo()
        {
            
        }
    }
}
