/*
 * Asks the service for a login QR code with a GET and returns the reply as a LoginQrResult.
 * Web.Api.ApiClient.SendRequestAsync builds the URL, sends the request and reads the reply. The uuid
 * in the returned Data is the scan id that WeChatOpenIdLoginAsync later posts.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace WeChatLogin
{
    /// <summary>
    /// 接口：获取登录二维码
    /// </summary>
    class LoginQrCodeService
    {
        /// <summary>
        /// 获取登录二维码图片url的响应结果
        /// </summary>
        public class LoginQrResult
        {
            private bool isSuccess;
            private int errorCode;
            private string? message;
            private Data? qrCode;

            public bool GetIsSuccess() => isSuccess;
            public void SetIsSuccess(bool value) => isSuccess = value;
            public int GetErrorCode() => errorCode;
            public void SetErrorCode(int value) => errorCode = value;
            public string? GetMessage() => message;
            public void SetMessage(string? value) => message = value;
            public Data? GetQrCode() => qrCode;
            public void SetQrCode(Data? value) => qrCode = value;
        }

        /// <summary>
        /// Holds the QR code content and the temporary scan id. Both start as null, so read them
        /// only after they have been set.
        /// </summary>
        public class Data
        {
            private string content = null!;

            public string GetContent() => content;
            public void SetContent(string value) => content = value;
            public string uuid { get; set; } = null!;
        }

        /// <summary>
        /// 获取登录二维码图片url
        /// </summary>
        public static async Task<LoginQrResult> GetLoginQrCodeAsync() => await Web.Api.ApiClient.SendRequestAsync<LoginQrResult>(HttpMethod.Get, "wx/getLoginQrCode");
    }
}
