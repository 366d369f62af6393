using System.Net.Http;
using System.Net.Http.Headers;

namespace Dorlatra.CyteLor.Extensions
{
    public static class StringContentExtension
    {
        public static StringContent Normalize(this StringContent stringContent)
        {
            stringContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            return stringContent;
        }
    }
}
