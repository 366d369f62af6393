/*
 * Uploads a local file to the service's "user/upload" endpoint as a multipart form post and reads
 * the JSON reply into an UploadResult, whose Payload carries the returned url. Each call builds
 * and disposes its own HttpClient, request, form content and file stream. The nested using blocks
 * keep the file open until the reply has been read. A non-success HTTP status throws before any
 * JSON is parsed.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace FileUpload
{
    internal class FileUploader
    {
        public class UploadResult
        {
            /// <summary>
            /// These System.Text.Json attributes map the reply's lowercase keys, and they apply
            /// because UploadAsync deserializes with System.Text.Json.
            /// </summary>
            [JsonPropertyName("success")]
            public bool Success { get; set; }

            [JsonPropertyName("code")]
            public int StatusCode { get; set; }

            [JsonPropertyName("message")]
            public string Message { get; set; }

            [JsonPropertyName("data")]
            public Data Payload { get; set; }
        }

        public class Data
        {

            [JsonPropertyName("url")]
            public string Url { get; set; }
        }

        public async Task<UploadResult> UploadAsync(string localFilePath, string description = null)
        {
            using (var client = new HttpClient())
            {
                using (var request = new HttpRequestMessage(HttpMethod.Post, Web.Api.ApiClient.BuildUrl("user/upload")))
                {
                    using (var content = new MultipartFormDataContent())
                    {
                        using (var fileContent = new StreamContent(File.OpenRead(localFilePath)))
                        {
                            var fileName = Path.GetFileName(localFilePath);
                            // The part is named "file", and only the file name is sent, so
                            // "C:\clips\a.mp4" goes up as "a.mp4".
                            content.Add(fileContent, "file", fileName);
                            request.Content = content;
                            using (var response = await client.SendAsync(request))
                            {
                                // A non-2xx status throws HttpRequestException, so the caller gets
                                // an exception instead of an UploadResult.
                                using (var checkedResponse = response.EnsureSuccessStatusCode())
                                {
                                    using (var stream = await response.Content.ReadAsStreamAsync())
                                    {
                                        var result = await System.Text.Json.JsonSerializer.DeserializeAsync<UploadResult>(stream);
                                        return result;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
