/*
 * Turns an address from the server into a Uri; a blank or malformed address gives null.
 */
using System;

namespace IxtaVan.Theme.Helper
{
    public static class UriHelper
    {
        public static Uri GetUri(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return null;
            }
            return Uri.TryCreate(url, UriKind.Absolute, out Uri uri) ? uri : null;
        }
    }
}
