/*
 * Converts between the spin box's numeric value and its displayed text. The base converter shows
 * numbers with two decimals and passes typed text through unchanged. The time converter treats the
 * value as seconds, shows it as a short time string, and turns typed numbers, m:s or h:m:s
 * (full-width colons and stops accepted) back into a seconds string for the caller's
 * double.TryParse.
 */
using System;

namespace TorriTro.TimeAxis
{
    #region SpinTextBox 转换器

    [Obsolete("已迁移到 IxtaVan.Theme 中")]
    public class SpinTextBoxAfterEditConverter
    {
        /// <summary>
        /// Returns its input; it runs after the display converter's Parse and before the text is
        /// read as a double.
        /// </summary>
        public virtual string Convert(string text)
        {
            return text;
        }
    }

    [Obsolete("已迁移到 IxtaVan.Theme 中")]
    public class SpinTextBoxDisplayTextConverter
    {
        public virtual string Convert(string source)
        {
            if (string.IsNullOrWhiteSpace(source))
            {
                // Blank text is shown as a formatted zero, "0.00" in this class.
                return Convert(0);
            }
            return source;
        }

        public virtual string Convert(double source)
        {
            // Example: 3.14159 becomes "3.14", using the current culture's decimal separator.
            return source.ToString("F2");
        }

        public virtual string Parse(string text)
        {
            return text;
        }

        public virtual string GetNaN()
        {
            return "---";
        }
    }

    [Obsolete("已迁移到 IxtaVan.Theme 中")]
    public class SpinTextBoxDisplayTimeConverter : SpinTextBoxDisplayTextConverter
    {
        private string ConvertCore(TimeSpan source)
        {
            return TimeSpanHelper.GetShortString(source);
        }

        public override string Convert(double source)
        {
            // The value is read as seconds; 90 becomes a TimeSpan of 1 min 30 s before formatting.
            var sTime = TimeSpan.FromSeconds(source);
            return ConvertCore(sTime);
        }
        public override string Convert(string source)
        {
            var bParseTimeSpan = TimeSpan.TryParse(source, out var result);
            if (bParseTimeSpan)
            {
                return ConvertCore(result);
            }
            // Text that is not a TimeSpan, including an empty string, is shown as zero time.
            return Convert(0);
        }

        public override string Parse(string text)
        {
            // 确保使用点而不是全角句号
            text = text.Replace('。', '.');

            #region 数字

            // A plain number is taken as seconds: "75" stays "75".
            if (double.TryParse(text, out var doubleValue))
            {
                return doubleValue.ToString();
            }

            #endregion

            #region 2个块的

            // 两段时补上小时部分
            if (text.Split(':', '：').Length == 2)
            {
                // Example: "1:30" becomes "0:1:30", which the parse below reads as 90 seconds.
                text = "0:" + text;
            }

            #endregion

            #region 3个块的

            // Full-width colons are normalised only after the split, because the split already
            // accepts both kinds.
            text = text.Replace('：', ':');
            var isTimeSpanParseSuccess = TimeSpan.TryParse(text, out var timeSpan);

            if (isTimeSpanParseSuccess)
            {
                return timeSpan.TotalSeconds.ToString();
            }

            #endregion

            // Text that cannot be read is returned unchanged, so the caller's double parse fails
            // and the stored value stays as it was.
            return text;
        }
    }


    #endregion
}
