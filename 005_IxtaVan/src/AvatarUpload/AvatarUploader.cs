/*
 * Posts an avatar URL to the account service's modifyAvatar endpoint with the caller's bearer
 * token, then reads the JSON reply into an UploadResult. A fresh client, request and content are
 * built per call and disposed when the method returns.
 */
using Dorlatra.CyteLor.Common;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace AvatarUpload
{
    internal class AvatarUploader
    {
        public class UploadResult
        {
            public bool Success { get; set; }

            public ResultCode Code { get; set; }

            public string Message { get; set; }

            public object Data { get; set; }
        }

        public static async Task<UploadResult> UploadAvatarAsync(string token,string avatarUrl)
        {
            using HttpClient httpClient = new HttpClient();
            using HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, Web.Api.ApiClient.ApiBase("https://plugins.avatar-service.example") + "/api/user/modifyAvatar");
            httpRequestMessage.Headers.Add("Authorization", "Bearer " + token);
            using MultipartFormDataContent multipartContent = new MultipartFormDataContent();
            using StringContent stringContent = new StringContent(avatarUrl);
            // The URL travels as a plain-text multipart part named avatarUrl; no image bytes are
            // sent.
            multipartContent.Add(stringContent, "avatarUrl");
            httpRequestMessage.Content = multipartContent;
            using var httpResponseMessage =await httpClient.SendAsync(httpRequestMessage);
            // A non-success status throws HttpRequestException here, so a parsed result comes back
            // only for 2xx replies.
            using var _ = httpResponseMessage.EnsureSuccessStatusCode();
            var stream= await httpResponseMessage.Content.ReadAsStreamAsync();
            using var __ = stream;
            // Matching is case-sensitive by default, so reply keys must be spelled Success, Code,
            // Message and Data exactly; other keys leave defaults.
            var UpdateRussult = await JsonSerializer.DeserializeAsync<UploadResult>(stream);
            return UpdateRussult;
        }
    }
}
