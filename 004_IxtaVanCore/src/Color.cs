/*
 * Defines Color (formerly TorriTro.TimeAxis.RGBValue), a red, green and blue triple stored as XML attributes. It converts implicitly
 * from WPF colors and brushes, int arrays, color strings and int tuples, and packs to and from a
 * single long.
 */
using System;
using System.Drawing;
using System.Windows.Media;
using System.Xml.Serialization;

namespace IxtaVan.Core
{
    /// <summary>
    /// 用于RGB结果的序列化和反序列化经过挤牙膏 基于五个需求
    /// 已经优化到了一个看似比较合理的地步 最主要的
    /// Xml 的定义格式是
    /// 属性 red = "55" green ="32"
    /// </summary>
    public struct Color
    {
        [XmlAttribute("red")]
        public int Red;
        [XmlAttribute("green")]
        public int Green;
        [XmlAttribute("blue")]
        public int Blue;

        public Color(int red, int green, int blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        /// <summary>
        /// Equal when all three channels match; an argument that is not a Color falls back to
        /// the base comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Color)
            {
                Color another = (Color)obj;
                if (another.Red != this.Red)
                {
                    return false;
                }
                if (another.Green != this.Green)
                {
                    return false;
                }
                if (another.Blue != this.Blue)
                {
                    return false;
                }

                return true;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return (this.Blue << 16) + (this.Green << 8) + this.Red;
        }

        public override string ToString()
        {
            return $"{this.Red},{this.Green},{this.Blue}";
        }

        /// <summary>
        /// Alpha is dropped here and in the brush conversion.
        /// </summary>
        public static implicit operator Color(System.Windows.Media.Color color)
        {
            return new Color(color.R, color.G, color.B);
        }
        public static implicit operator Color(System.Windows.Media.SolidColorBrush brush)
        {
            System.Windows.Media.Color color = brush.Color;
            return new Color(color.R, color.G, color.B);
        }
        /// <summary>
        /// Uses the first three items and ignores the rest; arrays with fewer than three items give
        /// the default value.
        /// </summary>
        public static implicit operator Color(int[] color)
        {
            if (color.Length < 3)
            {
                return default;
            }
            return new Color(color[0], color[1], color[2]);
        }
        /// <summary>
        /// Parses through WPF ColorConverter, so any text it accepts works, and text it rejects
        /// raises its exception here.
        /// </summary>
        public static implicit operator Color(string hex)
        {
            System.Windows.Media.Color color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(hex);
            return new Color(color.R, color.G, color.B);
        }
        public static implicit operator Color(Tuple<int, int, int> color)
        {
            return new Color(color.Item1, color.Item2, color.Item3);
        }

        /// <summary>
        /// Packs as Blue·65536 + Green·256 + Red. For example, blue 3, green 2 and red 1 give
        /// 197121, which Parse splits back into the same channels.
        /// </summary>
        public long ToLong()
        {
            return (((long)Blue << 8) + Green << 8) + Red;
        }

        /// <summary>
        /// Takes the low three bytes, with red lowest, so a channel above 255 packed by ToLong does
        /// not come back unchanged.
        /// </summary>
        public static Color Parse(long colorValue)
        {
            var r = (byte)(colorValue & 255);
            var g = (byte)((colorValue >> 8) & 255);
            var b = (byte)((colorValue >> 16) & 255);
            return new Color(r, g, b);
        }
    }
}
