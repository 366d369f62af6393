/*
 * Sets a JSON content type on a StringContent in place and returns the same instance so calls can
 * be chained.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace Dorlatra.CyteLor.Extensions
{
    public static class StringContentExtension
    {
        /// <summary>
        /// Content-Type: application/json and set content
        /// </summary>
        /// <param name="stringContent"></param>
        /// <returns></returns>
        public static StringContent Normalize(this StringContent stringContent)
        {
            // Replaces whatever content type the constructor set; the new header carries no
            // charset parameter.
            stringContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            return stringContent;
        }
    }
}
