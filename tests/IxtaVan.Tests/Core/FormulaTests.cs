/*
 * Exercises the formula evaluator through its string extensions and FormulaBuilder: operator
 * precedence, functions and constants, a variable and catalogue constants, the error positions of
 * malformed input, decimal points under a comma culture, and division by zero.
 */
using IxtaVan.Core.Helper;
using Lorroro.Expression;
using System.Collections.Generic;
using System.Globalization;
using Xunit;

namespace IxtaVan.Tests.Core
{
    public class FormulaTests
    {
        /// <summary>
        /// The rows pin precedence and left-to-right order, for example 10-2-3 = 5 and 2^3-10%4 =
        /// 8-2 = 6. The last row writes parentheses, the comma and the decimal point in full-width
        /// forms, which read as max(1,2.5).
        /// </summary>
        [Theory]
        [InlineData("2+3*4", 14)]
        [InlineData("(2+3)*4", 20)]
        [InlineData("2^3-10%4", 6)]
        [InlineData("-2*3", -6)]
        [InlineData("10-2-3", 5)]
        [InlineData("8-2+1", 7)]
        [InlineData("2-3*4/2", -4)]
        [InlineData("-2-3", -5)]
        [InlineData("max(2,abs(-5))+min(1,2)", 6)]
        [InlineData("floor(2.7)+ceil(0.2)", 3)]
        [InlineData("deg(pi)", 180)]
        [InlineData("sin(rad(90))*e/e", 1)]
        [InlineData("max（1，2。5）", 2.5)]
        public void EvaluatesFunctionsAndConstants(string formula, double expected)
        {
            Assert.True(formula.TryCalculate2(out double value));
            // Compares to 9 decimal places, so rounding in sin(rad(90)) still equals 1.
            Assert.Equal(expected, value, 9);
        }

        [Fact]
        public void ReadsVariableAndCatalogConstants()
        {
            var consts = new SystemConstCatalog { ["half"] = 0.5 };
            // $ takes the variable value 4 and #half reads 0.5 from the catalogue, so 4*0.5+1 = 3.
            FormulaBuilder.CalculateExpression("$*#half+1", 4, null, consts, out List<MetaNode> nodes, out _, out double result, out int errPos);

            Assert.Equal(FormulaBuilder.ValidPos, errPos);
            Assert.Equal(3, result);
            // Rebuilding the text from the parsed nodes puts one space between every pair of
            // tokens.
            Assert.Equal("$ * #half + 1", FormulaBuilder.GetAdjustedFormula(nodes));
        }

        /// <summary>
        /// Each expected value is the evaluator's offset into the string; for example, "2+*3"
        /// reports 2, the '*'. A full-width digit fails at 0, even though full-width punctuation is
        /// accepted above.
        /// </summary>
        [Theory]
        [InlineData("2+*3", 2)]
        [InlineData("(1+2", 3)]
        [InlineData("sin(1,2)", 5)]
        [InlineData("nosuch(1)", 0)]
        [InlineData("#unknown+1", 0)]
        [InlineData("2 3", 1)]
        [InlineData("1.2.3", 0)]
        [InlineData("１+1", 0)]
        [InlineData("1+#", 2)]
        public void ReportsWhereAMalformedFormulaFails(string formula, int position)
        {
            Assert.False(formula.CheckExpressionValidation(out int errPos));
            Assert.Equal(position, errPos);
            // A failed calculation also sets the output to 0.
            Assert.False(formula.TryCalculate(out double value));
            Assert.Equal(0, value);
        }

        [Fact]
        public void ReadsDecimalsWithADotUnderACommaCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // Under de-DE the decimal separator is a comma, yet "2.5" must still read as 2.5. The
            // finally block restores the culture so other tests on the thread are unaffected.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.True("2.5*2".TryCalculate(out double value));
                Assert.Equal(5, value);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DivisionByZeroFails()
        {
            // A zero divisor fails whether it is written directly or comes from a subexpression.
            Assert.False("1/(2-2)".TryCalculate(out _));
            Assert.False("1/0".TryCalculateF(out _));
        }
    }
}
