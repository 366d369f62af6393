/*
 * Downloads a remote file to a local path, either through a new WebClient per call or through one
 * shared, lazily created HttpClient. Every method first sets the process-wide ServicePointManager
 * protocol to TLS 1.2, which affects all later connections in the process. DownloadTryBest chains
 * the synchronous approaches in a fixed order, moving on only when the previous one throws, and
 * reports all three failures together.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Dorlatra.CyteLor.Helpers
{
    public static class FileDownloadHelper
    {
        //This is your http client handle it as a signleton
        private static readonly Lazy<HttpClient> _httpClient =
            new Lazy<HttpClient>(() => {
                // Runs once, on first use of _httpClient.Value; the HttpClient it returns is then
                // reused by DownloadClassic and DownloadClassicUnsafe.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                return new HttpClient();
            });

        public static void Download(Uri uri, string localPath, DownloadProgressChangedEventHandler downloadEvents)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            using (var client = new WebClient())
            {
                // The handler is attached to this call's client only.
                client.DownloadProgressChanged += downloadEvents;
                try
                {
                    client.DownloadFile(uri, localPath);
                }
                finally
                {
                    // Detaching in finally removes the handler even when DownloadFile throws,
                    // before the client is disposed.
                    client.DownloadProgressChanged -= downloadEvents;
                }
            }

        }


        /// <summary>
        /// Exceptions from the download surface when the returned task is awaited.
        /// </summary>
        public static async Task DownloadAsync(Uri uri, string localPath)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            using (var client = new WebClient())
            {
                await client.DownloadFileTaskAsync(uri, localPath);
            }
        }


        /// <summary>
        /// Blocking WebClient download; it is the first attempt in DownloadTryBest.
        /// </summary>
        public static void Download(Uri uri, string localPath)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            using (var client = new WebClient())
            {
                client.DownloadFile(uri, localPath);
            }
        }

        /// <summary>
        /// 按原地址下载，https 不降为 http
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="localPath"></param>
        public static void DownloadUnsafe(Uri uri, string localPath)
        {
            // Takes the same steps as Download(Uri, string).
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            using (var client = new WebClient())
            {
                client.DownloadFile(uri, localPath);
            }
        }

        /// <summary>
        /// Sends a GET on the shared HttpClient and blocks on the task; it is the second attempt in
        /// DownloadTryBest.
        /// </summary>
        public static void DownloadClassic(Uri uri, string localPath)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            using (var responseMessage = _httpClient.Value.SendAsync(
                new HttpRequestMessage(HttpMethod.Get, uri)).GetAwaiter().GetResult())
            {
                // Throws HttpRequestException on a non-success status before the local file is
                // opened, so an error response creates no file.
                responseMessage.EnsureSuccessStatusCode();

                // The response is streamed into the file; FileMode.Create truncates any existing
                // file at localPath, and a failure mid-copy leaves a partial file.
                using (var readAsStream = responseMessage.Content.ReadAsStreamAsync().GetAwaiter().GetResult())
                using (var fs = new FileStream(localPath, FileMode.Create))
                {
                    readAsStream.CopyTo(fs);
                }
            }
        }

        /// <summary>
        /// Same request and copy as DownloadClassic; it is the last attempt in DownloadTryBest.
        /// </summary>
        public static void DownloadClassicUnsafe(Uri uri, string localPath)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            using (var responseMessage = _httpClient.Value.SendAsync(
                new HttpRequestMessage(HttpMethod.Get, uri)
            ).GetAwaiter().GetResult())
            {
                responseMessage.EnsureSuccessStatusCode();

                using (var readAsStream = responseMessage.Content.ReadAsStreamAsync().GetAwaiter().GetResult())//远程流
                using (var fs = new FileStream(localPath, FileMode.Create))
                {
                    readAsStream.CopyTo(fs);
                }
            }
        }

        /// <summary>
        /// 尝试最坏情况下除开WebException的每一种方法
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="localPath"></param>
        public static void DownloadTryBest(Uri uri, string localPath)
        {
            // Any exception type sends control to the next attempt, and each attempt writes to the
            // same localPath.
            try
            {
                Download(uri, localPath);
            }
            catch (Exception ex1)
            {
                try
                {
                    DownloadClassic(uri, localPath);
                }
                catch (Exception ex2)
                {
                    try
                    {
                        DownloadClassicUnsafe(uri, localPath);
                    }
                    catch (Exception ex3)
                    {
                        // The three exceptions are kept in attempt order inside one
                        // AggregateException, which becomes the inner exception of the
                        // WebException.
                        throw new WebException($"网络异常 uri {uri} localPath {localPath}", new AggregateException(ex1, ex2, ex3));
                    }
                }
            }
        }



    }
}
