/*
 * Pulls the channel claim value out of a token's payload segment by plain text search on the
 * decoded text, without JSON parsing.
 */
using System;
using System.Text;

namespace IxtaVan.AccountCenter.Helpers
{
    [Obsolete("存在解析JWT是无法避免的异常，完全不建议使用", false)]
    public class JWTHelper
    {
        public static string GetChannel(string jwt)
        {
            if (string.IsNullOrWhiteSpace(jwt))
            {
                return string.Empty;
            }

            var header_payload_sign = jwt.Split('.');
            if (header_payload_sign.Length != 3)
            {
                return string.Empty;
            }

            // The middle segment is decoded as Base64 (URL-safe alphabet and missing padding accepted) and read as UTF-8.
            var payload = header_payload_sign[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            byte[] boutput = Convert.FromBase64String(payload);
            string temp = Encoding.UTF8.GetString(boutput);

            // For {"channel":"abc"}, the channel match plus 7 lands on its closing quote and plus
            // 3 skips the quote, colon and quote to reach 'a'; the next quote then ends "abc". No
            // spaces around the colon are assumed.
            var channelIndex = temp.IndexOf("channel");
            if (channelIndex < 0)
            {
                return string.Empty;
            }
            var startPosition = channelIndex + "channel".Length + 3;
            var endPosition = temp.IndexOf('\"', startPosition + 1);

            return temp.Substring(startPosition, endPosition - startPosition);
        }
    }
}
