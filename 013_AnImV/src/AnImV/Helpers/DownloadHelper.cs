/*
 * Downloads a file (the user's avatar) into memory; no address gives no data.
 */
using System;
using System.Net.Http;

namespace AnImV.Helpers
{
    internal static class DownloadHelper
    {
        private static readonly HttpClient _client = new HttpClient();

        internal static byte[] DownloadData(Uri uri)
        {
            if (uri == null)
                return null;
            return _client.GetByteArrayAsync(uri).GetAwaiter().GetResult();
        }
    }
}
