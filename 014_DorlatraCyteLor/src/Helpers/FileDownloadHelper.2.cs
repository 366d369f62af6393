/*
 * Downloads a file from a URI to a local path, either through WebClient or through one shared
 * HttpClient. Each method first sets ServicePointManager.SecurityProtocol to Tls12 alone, which is
 * a process-wide setting, before it opens a connection. DownloadTryBest chains three of the
 * methods as fallbacks and throws a WebException only when all three fail. DownloadUnsafe runs the
 * same steps as Download(uri, localPath), and DownloadClassicUnsafe runs the same steps as
 * DownloadClassic.
 */
using Dorlatra.CyteLor.Vo.Plugins;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Dorlatra.CyteLor.Helpers
{
    public static class FileDownloadHelper
    {
        /// <summary>
        /// Built on first use and then shared by all later calls; the factory sets TLS 1.2 before
        /// the client exists.
        /// </summary>
        private static Lazy<HttpClient> _httpClient = new Lazy<HttpClient>(() =>
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            return new HttpClient();
        });
        private static HttpClient HttpClient => _httpClient.Value;

        public static void Download(Uri uri, string localPath, DownloadProgressChangedEventHandler downloadEvents)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // The handler is attached only for this call and removed in finally, so a failed
            // download leaves no subscription behind.
            using (var webClient = new WebClient())
            {
                webClient.DownloadProgressChanged += downloadEvents;
                try
                {
                    webClient.DownloadFile(uri, localPath);
                }
                finally
                {
                    webClient.DownloadProgressChanged -= downloadEvents;
                }
            }
        }
        public static async Task DownloadAsync(Uri uri, string localPath)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // The await sits inside the using block, so the WebClient is disposed only after the
            // file has been written or the task has faulted.
            using (var webClient = new WebClient())
            {
                await webClient.DownloadFileTaskAsync(uri, localPath);
            }
        }
        public static void Download(Uri uri, string localPath)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            using (var webClient = new WebClient())
            {
                webClient.DownloadFile(uri, localPath);
            }
        }
        public static void DownloadUnsafe(Uri uri, string localPath)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            using (var webClient = new WebClient())
            {
                webClient.DownloadFile(uri, localPath);
            }
        }
        /// <summary>
        /// Blocks on SendAsync, and GetAwaiter().GetResult() rethrows the original exception rather
        /// than an AggregateException. With the default completion option the whole body is read
        /// before SendAsync returns.
        /// </summary>
        public static void DownloadClassic(Uri uri, string localPath)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, uri);
            using (HttpResponseMessage httpResponseMessage = HttpClient.SendAsync(httpRequestMessage).GetAwaiter().GetResult())
            {
                // Throws on any non-success status before the local file is opened, so an error
                // response creates no file.
                httpResponseMessage.EnsureSuccessStatusCode();

                using (Stream readAsStreamAsync = httpResponseMessage.Content.ReadAsStreamAsync().GetAwaiter().GetResult())
                using (var localFileStream = new FileStream(localPath, FileMode.Create))
                {
                    readAsStreamAsync.CopyTo(localFileStream);
                }
            }
        }
        public static void DownloadClassicUnsafe(Uri uri, string localPath)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, uri);
            using (HttpResponseMessage httpResponseMessage = HttpClient.SendAsync(httpRequestMessage).GetAwaiter().GetResult())
            {
                httpResponseMessage.EnsureSuccessStatusCode();

                using (Stream readAsStreamAsync = httpResponseMessage.Content.ReadAsStreamAsync().GetAwaiter().GetResult())
                using (var localFileStream = new FileStream(localPath, FileMode.Create))
                {
                    readAsStreamAsync.CopyTo(localFileStream);
                }
            }
        }

        /// <summary>
        /// Tries Download, then DownloadClassic, then DownloadClassicUnsafe, discarding each
        /// exception and stopping at the first that succeeds. If all three fail, only the final
        /// WebException naming the URI and path reaches the caller.
        /// </summary>
        public static void DownloadTryBest(Uri uri, string localPath)
        {
            try
            {
                Download(uri, localPath);

                return;
            }
            catch (Exception)
            {
            }

            try
            {
                DownloadClassic(uri, localPath);

                return;
            }
            catch (Exception)
            {
            }

            try
            {
                DownloadClassicUnsafe(uri, localPath);

                return;
            }
            catch (Exception)
            {
            }

            throw new WebException($"网络异常 uri {uri} localPath {localPath}");
        }
    }
}
