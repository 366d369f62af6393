/*
 * Six-digit hex colour codes (RRGGBB, no '#') to and from red, green and blue bytes.
 */
using System;

namespace IxtaVan.Desktop.Helper
{
    public static class ColorHelper
    {
        public static string RGBToHex(byte red, byte green, byte blue)
        {
            return $"{red:X2}{green:X2}{blue:X2}";
        }

        public static byte[] HexToRGB(string hex)
        {
            return new[]
            {
                Convert.ToByte(hex.Substring(0, 2), 16),
                Convert.ToByte(hex.Substring(2, 2), 16),
                Convert.ToByte(hex.Substring(4, 2), 16),
            };
        }
    }
}
