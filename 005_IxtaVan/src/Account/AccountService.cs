/*
 * Sends a sign-up request through ApiClient and hands back the reply as a RegisterResult with
 * success flag, code, message and data.
 */
using Dorlatra.CyteLor.Common;
using System.Threading.Tasks;
using Web.Api;

namespace Account
{
    internal class AccountService
    {
        public class RegisterRequest
        {
            public string Username { get; set; }
            public string Password { get; set; }
            public string Nickname { get; set; }
            public string Mobile { get; set; }
            // 验证码
            public string SmsCode { get; set; }
            public string InviteCode { get; set; }
        }

        /// <summary>
        /// Same shape as UploadResult, so both replies fill identical fields.
        /// </summary>
        public class RegisterResult
        {
            public bool Success { get; set; }
            public ResultCode Code { get; set; }
            public string Message { get; set; }
            public object Data { get; set; }
        }

        /// <summary>
        /// An instance method, unlike the static calls elsewhere, so callers need an AccountService
        /// object although no instance state is used.
        /// </summary>
        public async Task<RegisterResult> RegisterAsync(RegisterRequest registerVo)
        {
            var res = await ApiClient.PostAsync<RegisterRequest, RegisterResult>("user/register", registerVo);
            return res;
        }
    }
}
