/*
 * Formats values for display and turns typed text back into stored text. This version shows
 * numbers with two decimals and passes strings through unchanged.
 */
using System;

namespace IxtaVan.Theme.Controls.SpinControl
{
    public class SpinTextBoxDisplayTextConverter
    {
        public virtual string Convert(string source)
        {
            //当没有人进行设置值时，默认使用0
            if (string.IsNullOrWhiteSpace(source))
            {
                // This goes through the virtual Convert(double), so a subclass's number format
                // also applies to the empty case.
                return Convert(0);
            }

            return source;
        }

        public virtual string Convert(double source)
        {
            // "F2" follows the current culture, so 1.5 becomes "1.50".
            return source.ToString("F2");
        }

        public virtual string Parse(string text)
        {
            return text;
        }

        /// <summary>
        /// 无效值时的占位符
        /// </summary>
        /// <returns></returns>
        public virtual string GetNaN()
        {
            return "---";
        }
    }
}
