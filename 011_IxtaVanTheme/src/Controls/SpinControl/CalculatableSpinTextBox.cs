/*
 * Gives the spin text box a converter that evaluates typed text with CalculateHelper.TryCalculate,
 * returning the result as text or ERROR when evaluation fails, while display conversion stays with
 * the base converter. The box installs this converter when it is constructed.
 */
using System;
using System.Windows;

namespace IxtaVan.Theme.Controls.SpinControl
{
	public class CalculatableSpinTextBoxDisplayTimeConverter : SpinTextBoxDisplayTextConverter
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
			if(IxtaVan.Core.Helper.CalculateHelper.TryCalculate(text, out var result))
			{
				return result.ToString();
			}
			else
			{
				return "ERROR";
			}
		}
	}

	public class CalculatableSpinTextBox : SpinTextBox
	{
		public CalculatableSpinTextBox()
		{
			_displayTextConverter = new CalculatableSpinTextBoxDisplayTimeConverter();
		}
	}
}
