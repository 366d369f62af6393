/*
 * Converts colours among six-digit hex codes, WPF SolidColorBrush and Core.Color, carrying only
 * red, green and blue. Alpha is never read, and brushes built here come from Color.FromRgb, which
 * makes them fully opaque. IsHexValid accepts RRGGBB with or without a leading '#'.
 */
using IxtaVan.Core;

using System;
using System.Linq;
using System.Windows.Media;

using WPFColor = System.Windows.Media.Color;
using WPFBrush = System.Windows.Media.SolidColorBrush;
namespace IxtaVan.Desktop.Helper
{
    /// <summary>
    /// 纯帮助类，辅助实现颜色与 SolidColorBrush 相互转换。
    /// </summary>
    public static class SolidColorBrushHelper
    {
        /// <summary>
        /// 验证是否为合法的十六进制代码
        /// </summary>
        public static bool IsHexValid(string hex)
        {
            // Null, empty and whitespace-only strings are rejected before any length check.
            if (string.IsNullOrWhiteSpace(hex))
            {
                return false;
            }

            //不带#的颜色十六进制代码
            if (hex.Length == 6)
            {
                //是否为合法的16进制字符
                return hex.All(ch => IsHexChar(ch));
            }

            // Seven characters pass only with a leading '#': "#1A2b3C" is valid, "1A2B3C7" is not.
            if (hex.Length == 7)
            {
                if (hex[0] != '#')
                {
                    return false;
                }
                return hex.Skip(1).All(ch => IsHexChar(ch));
            }
            return false;
        }

        /// <summary>
        /// 验证是否为合法的16进制字符
        /// </summary>
        private static bool IsHexChar(char c)
        {
            // Only ASCII digits and letters a to f, in either case, count; fullwidth digits fail.
            if ('0' <= c && c <= '9')
            {
                return true;
            }

            if ('a' <= c && c <= 'f')
            {
                return true;
            }
            if ('A' <= c && c <= 'F')
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// 获取纯色画刷的 Hex Code
        /// 格式为 #RRGGBB，例如 #FFFFFF
        /// </summary>
        /// <example>
        /// SolidColorBrushHelper.GetHex(LeftColorBarLeftPanel0.Background as SolidColorBrush)
        /// </example>
        public static string GetHex(WPFBrush brush)
        {
            // Alpha is dropped, so a half-transparent white brush still gives six digits after the
            // '#'.
            return "#" + ColorHelper.RGBToHex(brush.Color.R, brush.Color.G, brush.Color.B);
        }

        /// <summary>
        /// 将颜色的 Hex Code 转换为 WPF 的画刷对象 SolidColorBrush
        /// </summary>
        public static WPFBrush FromHex(string hex)
        {
            // Every '#' is removed, not only the first, and the input is not checked here;
            // IsHexValid covers the accepted forms.
            hex = hex.Replace("#", "");
            byte[] rgb = ColorHelper.HexToRGB(hex);
            WPFColor color3D = WPFColor.FromRgb(rgb[0], rgb[1], rgb[2]);
            WPFBrush brush = new WPFBrush(color3D);
            return brush;
        }

        /// <summary>
        /// 判断两个画刷是否一致
        /// </summary>
        public static bool IsEqual(WPFBrush brush1, WPFBrush brush2)
        {
            //暂且只判断颜色
            var c1 = brush1.Color;
            var c2 = brush2.Color;
            // Alpha is ignored, so a transparent and an opaque brush with the same RGB compare
            // equal.
            if (c1.R == c2.R && c1.G == c2.G && c1.B == c2.B)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 将Core命名空间的Core.Color转换为WPF的SolidColorBrush
        /// 会先转换为System.Windows.Media.Color再转换为WPF的SolidColorBrush
        /// </summary>
        public static WPFBrush FromCoreColor(Core.Color color)
        {
            // If a channel exceeds 255, the byte cast in the default unchecked context keeps only
            // the low eight bits, so 300 becomes 44.
            return new WPFBrush(System.Windows.Media.Color.FromRgb((byte)color.Red, (byte)color.Green, (byte)color.Blue));
        }
        /// <summary>
        /// 将WPF的SolidColorBrush转换为Core命名空间的Core.Color
        /// 会先转换为WPF的System.Windows.Media.Color再转换为Core.Color
        /// </summary>
        public static Core.Color ToCoreColor(WPFBrush color)
        {
            byte redColor = color.Color.R;
            byte greenColor = color.Color.G;
            byte blueColor = color.Color.B;
            return new Core.Color(redColor, greenColor, blueColor);
        }
    }
}
