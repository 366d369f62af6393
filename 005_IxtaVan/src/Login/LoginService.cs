/*
 * Signs a user in by posting a phone number and verification code to user/phoneNumberLogin through
 * ApiClient, returning its reply as a LoginResult.
 */
using System.Threading.Tasks;
using Web.Api;

namespace Login
{
    internal class LoginService
    {
        // 手机号登录请求
        public class PhoneLoginRequest
        {
            // 电话号码
            public string PhoneNumber { get; set; }
            // 验证码
            public string VerificationCode { get; set; }
        }

        public class LoginResult
        {
        }

        public static async Task<LoginResult> LoginAsync(PhoneLoginRequest info)
        {
            var res = await ApiClient.PostAsync<PhoneLoginRequest, LoginResult>("user/phoneNumberLogin", info);
            return res;
        }
    }
}
