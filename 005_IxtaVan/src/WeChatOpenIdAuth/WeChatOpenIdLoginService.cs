/*
 * Posts a scan id to the login endpoint and reads the JSON reply into a WeChatOpenIdLoginResult.
 * The uuid comes with the QR code from LoginQrCodeService, so that call must come first. Each call
 * creates and disposes its own HttpClient, request and response, so calls share no state.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace WeChatOpenIdAuth
{
    /// <summary>
    /// 与微信登录流程相关的API
    /// </summary>
    class WeChatOpenIdLoginService
    {
        /// <summary>
        /// 响应结果
        /// </summary>
        public class WeChatOpenIdLoginResult
        {
            /// <summary>
            /// Holds the login outcome. The fields are filled by the JSON deserializer and otherwise
            /// read and written only through the Get/Set method pairs below.
            /// </summary>
            [JsonInclude] private bool isLoggedIn;
            [JsonInclude] private int resultCode;
            [JsonInclude] private string? errorMessage;
            [JsonInclude] private object? payload;

            public bool GetIsLoggedIn() => isLoggedIn;
            public void SetIsLoggedIn(bool value) => isLoggedIn = value;
            public int GetResultCode() => resultCode;
            public void SetResultCode(int value) => resultCode = value;
            public string? GetErrorMessage() => errorMessage;
            public void SetErrorMessage(string? value) => errorMessage = value;
            public object? GetPayload() => payload;
            public void SetPayload(object? value) => payload = value;
        }

        /// <summary>
        /// 使用 指定当前扫码临时ID 获取微信OpenId
        /// </summary>
        public static async Task<WeChatOpenIdLoginResult> WeChatOpenIdLoginAsync(string uuid)
        {
            using var httpClient = new HttpClient();
            using var request = new HttpRequestMessage(HttpMethod.Post, Web.Api.ApiClient.BuildUrl("wx/wechatOpenIdLogin"));
            using var content = new MultipartFormDataContent();
            // The id is sent as a multipart form field named uuid, not as JSON or in the query
            // string.
            content.Add(new StringContent(uuid), "uuid");
            request.Content = content;

            using var response = await httpClient.SendAsync(request);
            // A non-success status throws HttpRequestException here, so an HTTP error never
            // reaches deserialization.
            response.EnsureSuccessStatusCode();

            using var stream = await response.Content.ReadAsStreamAsync();
            return (await JsonSerializer.DeserializeAsync<WeChatOpenIdLoginResult>(stream))!;
        }
    }
}
