/*
 * Outdated spin boxes that swap in converters whose Parse evaluates typed text, as arithmetic
 * through CalculateHelper or as a timeline expression through TimelineExp, while display
 * conversion stays with the base converter.
 */
using IxtaVan.Core.Helper;
using IxtaVan.Desktop.Timeline;
using TorriTro.TimeAxis;
using System;
using System.Text;

namespace IxtaVan.Desktop.Controls
{
    [Obsolete("已过时，新版本已迁移到 IxtaVan.Theme 中")]
    public class CaculcatableSpinTextBoxDisplayTimeConverter : SpinTextBoxDisplayTextConverter
    {
        public override string Convert(string source)
        {
            return base.Convert(source);
        }
        public override string Convert(double source)
        {
            return base.Convert(source);
        }
        public override string Parse(string text)
        {
            // A successful evaluation comes back as the number's text in the current culture; any
            // failure returns the literal text ERROR.
            if (CalculateHelper.TryCalculate(text, out double value))
                return value.ToString();
            return "ERROR";
        }
    }
     [Obsolete("已过时，新版本已迁移到 IxtaVan.Theme 中")]
    public class TimelineCaculcatableSpinTextBoxDisplayTimeConverter : SpinTextBoxDisplayTextConverter
    {
        public override string Convert(string source)
        {
            return base.Convert(source);
        }
        public override string Convert(double source)
        {
            return base.Convert(source);
        }
        public override string Parse(string text)
        {
            if (TimelineExp.TryCalculate(text, out double value))
                return value.ToString();
            return "ERROR";
        }
    }
     [Obsolete("已过时，新版本已迁移到 IxtaVan.Theme 中")]
    public class CaculcatableSpinTextBox : SpinTextBox
    {
        public CaculcatableSpinTextBox()
        {
            // Runs after the base constructor, replacing the converter it left in
            // _displayTextConverter.
            _displayTextConverter = new CaculcatableSpinTextBoxDisplayTimeConverter();
        }
    }
     [Obsolete("已过时，新版本已迁移到 IxtaVan.Theme 中")]
    public class TimelineCaculcatableSpinTextBox : CaculcatableSpinTextBox
    {
        public TimelineCaculcatableSpinTextBox()
        {
            // The CaculcatableSpinTextBox constructor runs first and sets the arithmetic
            // converter; this line then replaces it with the timeline one.
            _displayTextConverter = new TimelineCaculcatableSpinTextBoxDisplayTimeConverter();
        }
    }
}
