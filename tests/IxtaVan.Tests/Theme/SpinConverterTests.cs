/*
 * Checks the spin box text converters. The time converter shows seconds as minutes:seconds and
 * parses typed times back to seconds, and the calculating converter evaluates arithmetic.
 */
using IxtaVan.Theme.Controls.SpinControl;
using Xunit;

namespace IxtaVan.Tests.Theme
{
    public class SpinConverterTests
    {
        [Fact]
        public void TimeConverter_ShowsSecondsAsTimeAndReadsTypedTimeBack()
        {
            var converter = new SpinTextBoxDisplayTimeConverter();

            // 90 s is shown as 1 minute and 30.00 seconds.
            Assert.Equal("1:30.00", converter.Convert(90));
            Assert.Equal("90", converter.Parse("1:30"));
            Assert.Equal("3725.5", converter.Parse(converter.Convert(3725.5)));
            // A full-width ideographic full stop is read as a decimal point.
            Assert.Equal("2.5", converter.Parse("2。5"));
            // Text that is not a time comes back unchanged.
            Assert.Equal("abc", converter.Parse("abc"));
        }

        [Fact]
        public void CalculatableConverter_EvaluatesFormulaOrGivesError()
        {
            var converter = new CalculatableSpinTextBoxDisplayTimeConverter();

            Assert.Equal("6", converter.Parse("2*3"));
            // An incomplete formula yields the literal "ERROR" instead of throwing.
            Assert.Equal("ERROR", converter.Parse("2*"));
        }
    }
}
