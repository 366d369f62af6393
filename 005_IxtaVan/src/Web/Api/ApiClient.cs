/*
 * Builds URLs under an "/api/" path on a configurable server and sends JSON requests there. It
 * reads each reply as JSON into a caller-chosen type. Every public send method builds its request
 * from BuildUrl, then adds its own parts: an optional JSON body, a bearer token, both, or neither.
 * They all hand off to ReadResponseAsync, which checks the status and deserializes the reply. Each
 * call creates and disposes its own HttpClient, request and content, so calls share no state.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Web.Api;
namespace Web.Api
{
    internal class ApiClient
    {
        // The server address is a setting, as in Dorlatra.CyteLor.API: IXTAVAN_API_BASE points the client elsewhere (e.g. a local stand-in).
        internal static string ApiBase(string address)
        {
            return Environment.GetEnvironmentVariable("IXTAVAN_API_BASE") is { Length: > 0 } apiBase ? apiBase.TrimEnd('/') : address;
        }
        public static string BuildUrl(string releativeUrl)
        {
            // Slashes and backslashes are trimmed from both ends of releativeUrl, so
            // "/plugins/list/" yields base + "/api/plugins/list" with one separator at each join.
            // A null releativeUrl throws before any request is built.
            return ApiBase("http://plugins.service-host.example") + "/api/" + (releativeUrl.Trim(new char[] { '/', '\\' }));
        }
        public static async Task<TDto> GetAsync<TVo, TDto>(string releativeUrl, TVo vo) where TVo : class
        {
            // The vo object is serialized into the request body even though the method is GET.
            return await ApiClient.SendJsonAsync<TVo, TDto>(HttpMethod.Get, releativeUrl, vo);
        }
        public static async Task<TDto> PostAsync<TVo, TDto>(string releativeUrl, TVo vo) where TVo : class
        {
            return await ApiClient.SendJsonAsync<TVo, TDto>(HttpMethod.Post, releativeUrl, vo);
        }
        /// <summary>
        /// Disposal runs in the reverse order of creation, content then request then client, and it
        /// also runs when sending or parsing throws.
        /// </summary>
        public static async Task<TDto> SendJsonAsync<TVo, TDto>(HttpMethod method, string releativeUrl, TVo vo) where TVo : class
        {
            HttpClient httpClient = new HttpClient();
            try
            {
                HttpRequestMessage httpRequestMessage = new HttpRequestMessage(method, ApiClient.BuildUrl(releativeUrl));
                try
                {
                    string json = JsonSerializer.Serialize<TVo>(vo);
                    StringContent content = new StringContent(json, null, "application/json");
                    try
                    {
                        httpRequestMessage.Content = content;
                        // The await sits inside the try blocks, so nothing is disposed until the
                        // reply has been fully deserialized.
                        return await ApiClient.ReadResponseAsync<TDto>(httpClient, httpRequestMessage);
                    }

                    finally
                    {
                        if (content != null)
                        {
                            content.Dispose();
                        }

                    }

                }

                finally
                {
                    if (httpRequestMessage != null)
                    {
                        httpRequestMessage.Dispose();
                    }

                }

            }

            finally
            {
                if (httpClient != null)
                {
                    ((IDisposable)httpClient).Dispose();
                }

            }

        }

        /// <summary>
        /// Works like SendJsonAsync but can also carry a token.
        /// </summary>
        public static async Task<TDto> SendWithBodyAndTokenAsync<TVo, TDto>(HttpMethod method, string releativeUrl, string token, TVo vo) where TVo : class
        {
            HttpClient httpClient = new HttpClient();
            try
            {
                HttpRequestMessage httpRequestMessage = new HttpRequestMessage(method, ApiClient.BuildUrl(releativeUrl));
                try
                {
                    // A null or empty token sends the request without an Authorization header
                    // instead of sending an empty "Bearer " value.
                    if (!string.IsNullOrEmpty(token))
                    {
                        httpRequestMessage.Headers.Add("Authorization", "Bearer " + token);
                    }

                    string json = JsonSerializer.Serialize<TVo>(vo);
                    StringContent content = new StringContent(json, null, "application/json");
                    try
                    {
                        httpRequestMessage.Content = content;
                        return await ApiClient.ReadResponseAsync<TDto>(httpClient, httpRequestMessage);
                    }

                    finally
                    {
                        if (content != null)
                        {
                            content.Dispose();
                        }

                    }

                }

                finally
                {
                    if (httpRequestMessage != null)
                    {
                        httpRequestMessage.Dispose();
                    }

                }

            }

            finally
            {
                if (httpClient != null)
                {
                    ((IDisposable)httpClient).Dispose();
                }

            }

        }

        /// <summary>
        /// Sends no body. The header is added whatever the token is, so a null token produces
        /// "Bearer " with nothing after it.
        /// </summary>
        public static async Task<TDto> SendAuthorizedAsync<TDto>(HttpMethod method, string releativeUrl, string token)
        {
            HttpClient httpClient = new HttpClient();
            try
            {
                HttpRequestMessage httpRequestMessage = new HttpRequestMessage(method, ApiClient.BuildUrl(releativeUrl));
                try
                {
                    httpRequestMessage.Headers.Add("Authorization", "Bearer " + token);
                    return await ApiClient.ReadResponseAsync<TDto>(httpClient, httpRequestMessage);
                }

                finally
                {
                    if (httpRequestMessage != null)
                    {
                        httpRequestMessage.Dispose();
                    }

                }

            }

            finally
            {
                if (httpClient != null)
                {
                    ((IDisposable)httpClient).Dispose();
                }

            }

        }

        /// <summary>
        /// The bare form: no body and no Authorization header, only the method and the built URL.
        /// </summary>
        public static async Task<TDto> SendRequestAsync<TDto>(HttpMethod method, string releativeUrl)
        {
            HttpClient httpClient = new HttpClient();
            try
            {
                HttpRequestMessage httpRequestMessage = new HttpRequestMessage(method, ApiClient.BuildUrl(releativeUrl));
                try
                {
                    return await ApiClient.ReadResponseAsync<TDto>(httpClient, httpRequestMessage);
                }

                finally
                {
                    if (httpRequestMessage != null)
                    {
                        httpRequestMessage.Dispose();
                    }

                }

            }

            finally
            {
                if (httpClient != null)
                {
                    ((IDisposable)httpClient).Dispose();
                }

            }

        }

        /// <summary>
        /// Shared by every send method. The reply is checked and parsed here, and the response and
        /// its stream are disposed before the result returns.
        /// </summary>
        private static async Task<TDto> ReadResponseAsync<TDto>(HttpClient httpClient, HttpRequestMessage httpRequestMessage)
        {
            HttpResponseMessage httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);
            try
            {
                // A status outside 200–299 throws HttpRequestException here, and the body is never
                // read.
                httpResponseMessage.EnsureSuccessStatusCode();
                Stream stream = await httpResponseMessage.Content.ReadAsStreamAsync();
                try
                {
                    // Uses default serializer options, so JSON property names must match TDto's
                    // member names exactly, including case. A body of "null" yields null or
                    // default, while an empty or malformed body throws JsonException.
                    return await JsonSerializer.DeserializeAsync<TDto>(stream);
                }

                finally
                {
                    if (stream != null)
                    {
                        ((IDisposable)stream).Dispose();
                    }

                }

            }

            finally
            {
                if (httpResponseMessage != null)
                {
                    ((IDisposable)httpResponseMessage).Dispose();
                }

            }

        }
    }
}
