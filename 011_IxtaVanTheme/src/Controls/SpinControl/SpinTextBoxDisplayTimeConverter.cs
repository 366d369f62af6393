/*
 * Shows a number of seconds as short time text through TimeSpanHelper.GetShortString and parses
 * typed text back into seconds. A string that is not a valid TimeSpan displays as a zero span.
 */
using IxtaVan.Theme.Helper;
using TimeSpanHelper = TorriTro.TimeAxis.TimeSpanHelper;
using System;

namespace IxtaVan.Theme.Controls.SpinControl
{
    /// <summary>
    /// 一个将数字转换成时间的转换器，如果是double则以秒为单位，如果是string则按照时间格式进行解析
    /// </summary>
    public class SpinTextBoxDisplayTimeConverter : SpinTextBoxDisplayTextConverter
    {
        static SpinTextBoxDisplayTimeConverter()
        {
        }

        private string ConvertCore(TimeSpan source)
        {
            return TimeSpanHelper.GetShortString(source);
        }

        public override string Convert(double source)
        {
            var time = TimeSpan.FromSeconds(source);
            return ConvertCore(time);
        }

        public override string Convert(string source)
        {
            TimeSpan time;
            if (TimeSpan.TryParse(source, out time))
            {
                return ConvertCore(time);
            }
            else
            {
                // Convert(0) dispatches to the override above, so unreadable text, including null,
                // shows the short text of a zero span.
                return Convert(0);
            }
        }

        public override string Parse(string text)
        {
            // A full-width full stop is accepted as the decimal point.
            text = text.Replace('。', '.');
            text = text.Replace('：', ':');

            double number;
            if (double.TryParse(text, out number))
            {
                // A plain number is taken as seconds and reformatted, so "1.50" becomes "1.5".
                return number.ToString();
            }
            //只有两段时，补上小时，按分钟:秒解析
            if (text.Split(':', '：').Length == 2)
            {
                // TimeSpan.TryParse reads two parts as hours:minutes, so a zero hour is prefixed:
                // "1:30" becomes "0:1:30", which is 90 seconds.
                text = "0:" + text;
            }

            TimeSpan time;

            if (TimeSpan.TryParse(text, out time))
            {
                // The result is returned as seconds text, for example "90". Text that still fails
                // to parse is returned unchanged.
                return time.TotalSeconds.ToString();
            }
            else
            {
                return text;
            }
        }
    }
}
