/*
 * Username change request; its own Token, unlike WithTokenRequestVo's, is kept in JSON output.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.User
{
    public class ModifyUserNameRequestVo
    {
        [JsonProperty("userName")]
        public string UserName { get; set; }
        [JsonProperty("token")]
        public string Token { get; set; }

        public ModifyUserNameRequestVo(string userName, string token)
        {
            UserName = userName;
            Token = token;
        }
    }
}
