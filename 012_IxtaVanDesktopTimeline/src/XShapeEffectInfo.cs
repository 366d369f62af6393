/*
 * Saves timeline markers on a slide as two tag values and reads them back. SaveTag writes all
 * ticks joined by commas and all contents joined by semicolons, with a backslash before each
 * semicolon or backslash inside a content. GetTag splits both strings and pairs the parts by
 * position, so the i-th tick belongs with the i-th content.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxtaVan.Desktop.Timeline
{
    /// <summary>
    /// Tag 정보를 전달하기 위한 클래스
    /// </summary>
    public class Tag
    {
        /// <summary>
        /// Marker position, written and read back in the invariant culture.
        /// </summary>
        public double Tick;
        public string Content;
    }

    /// <summary>
    /// Tag를 저장하고 불러오는 핸들러 클래스
    /// </summary>
    public class TagResolver
    {
        public const string TagTick = "ESTAGTICK";
        public const string TagContent = "ESTAGCONENT";

        /// <summary>
        /// 슬라이드에 들어갈 태그들을 지정하는 메소드
        /// </summary>
        public static void SaveTag(Microsoft.Office.Interop.PowerPoint.Slide slide, IEnumerable<Tag> tags)
        {
            slide.Tags.Add(TagTick, string.Join(",", tags.Select(t => t.Tick.ToString(CultureInfo.InvariantCulture))));
            slide.Tags.Add(TagContent, string.Join(";", tags.Select(t => t.Content?.Replace("\\", "\\\\").Replace(";", "\\;"))));
        }

        /// <summary>
        /// 슬라이드의 태그들을 불러오는 메소드
        /// </summary>
        public static IEnumerable<Tag> GetTag(Microsoft.Office.Interop.PowerPoint.Slide slide)
        {
            string[] ticks = slide.Tags[TagTick].Split(',');
            string[] contents = Regex.Split(slide.Tags[TagContent], @"(?<=(?<!\\)(?:\\\\)*);").Select(c => Regex.Replace(c, @"\\([\\;])", "$1")).ToArray();
            List<Tag> tags = new List<Tag>();

            // A single blank part in either list makes the result empty rather than partial.
            if (IsInvalidStringArray(ticks) || IsInvalidStringArray(contents))
                return tags;

            for (int i = 0; i < ticks.Length; i++)
            {
                tags.Add(new Tag() { Tick = double.Parse(ticks[i], CultureInfo.InvariantCulture), Content = contents[i] });
            }
            return tags;
        }

        private static bool IsInvalidStringArray(string[] str)
        {
            return str.Any(s => string.IsNullOrWhiteSpace(s));
        }
    }
}
