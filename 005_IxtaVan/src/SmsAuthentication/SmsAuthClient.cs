/*
 * Sends a verification code request to the "user/sendSms" endpoint and returns the service's
 * response object. Login, Register and ModifyPassword differ only in the scenario string they fill
 * in, and all go through SendSms, which makes the single ApiClient.PostAsync call.
 */
using Dorlatra.CyteLor.Common;
using System.Threading.Tasks;
using Web.Api;

namespace SmsAuthentication
{
    internal class SmsAuthClient
    {
        public class SmsRequest
        {
            public string Phone { get; set; }

            /// <summary>
            /// Sent exactly as given; the wrapper methods supply "login", "register" or
            /// "modify_password".
            /// </summary>
            public string Scenario { get; set; }
        }

        public class ApiResponse
        {
            public bool Success { get; set; }

            public ResultCode Code { get; set; }

            public string Message { get; set; }

            /// <summary>
            /// Typed as object, so callers must cast or inspect it themselves.
            /// </summary>
            public object Data { get; set; }
        }

        /// <summary>
        /// Posts the request as it is, with no check on phone or scenario here, so an empty or null
        /// phone reaches ApiClient as it is.
        /// </summary>
        public async Task<ApiResponse> SendSms(SmsRequest registerVo)
        {
            return await ApiClient.PostAsync<SmsRequest, ApiResponse>("user/sendSms", registerVo);
        }

        public async Task<ApiResponse> Login(string phone)
        {
            return await SendSms(new SmsRequest
            {
                Phone = phone,
                Scenario = "login"
            });
        }

        public async Task<ApiResponse> ModifyPassword(string phone)
        {
            return await SendSms(new SmsRequest
            {
                Phone = phone,
                Scenario = "modify_password"
            });
        }

        public async Task<ApiResponse> Register(string phone)
        {
            return await SendSms(new SmsRequest
            {
                Phone = phone,
                Scenario = "register"
            });
        }
    }
}
