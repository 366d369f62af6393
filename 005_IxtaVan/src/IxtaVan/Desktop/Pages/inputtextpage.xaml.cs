/*
 * Shows a prompt and an input box in a dialog, then returns the typed line with an OK flag. The
 * box's TextChanged handler keeps _text current, so the static CreateInputBox can read it after
 * the modal dialog closes. Pressing Enter or Escape in the box closes the dialog the same way as
 * the two buttons.
 */
using IxtaVan.Core.Attributes;
using IxtaVan.Core.Model;
using IxtaVan.Desktop.Attributes;
using IxtaVan.Desktop.Service;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxtaVan.Desktop.Pages;

[DialogTitle("请输入")]
[DialogID("InputTextPage", IsTopmost = true)]
[PageFixSize(300, double.NaN)]
public partial class InputTextPage : Page
{
	/// <summary>
	/// Starts as the default text and keeps the last typed value, even after cancelling.
	/// </summary>
	private string _text;

	public InputTextPage(string content, string defaultText)
	{
		InitializeComponent();
		PART_TipTextBox.Text = content;
		_text = defaultText;
		PART_InputTextBox.Text = _text;
	}

	private void OnYesClick(object sender, RoutedEventArgs e)
	{
		WindowService.CloseDialog(this, true);
	}

	private void OnNoClick(object sender, RoutedEventArgs e)
	{
		WindowService.CloseDialog(this, false);
	}

	private void OnTextChanged(object sender, TextChangedEventArgs e)
	{
		_text = PART_InputTextBox.Text;
	}

	public static InputTextResult CreateInputBox(string title, string content, string defaultValue = null)
	{
		InputTextResult inputTextResult = new InputTextResult();
		InputTextPage inputTextPage = new InputTextPage(content, defaultValue);
		InputTextResult inputTextResult2 = inputTextResult;
		bool? flag = WindowService.CreateDialog(inputTextPage, true, title);
		bool flag2 = true;
		inputTextResult2.IsOK = flag == flag2 && flag.HasValue;
		// Content is filled even when the dialog was cancelled, so callers should check IsOK
		// first.
		inputTextResult.Content = inputTextPage._text;
		return inputTextResult;
	}

	public static InputTextResult CreateInputBox(string title, string content, string helpLink, string defaultValue)
	{
		InputTextResult inputTextResult = new InputTextResult();
		InputTextPage inputTextPage = new InputTextPage(content, defaultValue);
		InputTextResult inputTextResult2 = inputTextResult;
		// Same as the other overload, but also passes a help link to the dialog.
		bool? flag = WindowService.CreateDialog(inputTextPage, true, title, helpLink);
		bool flag2 = true;
		inputTextResult2.IsOK = flag == flag2 && flag.HasValue;
		inputTextResult.Content = inputTextPage._text;
		return inputTextResult;
	}

	private void OnKeyDown(object sender, KeyEventArgs e)
	{
		if (e.Key == Key.Return)
		{
			// Neither handler reads its arguments, so null is passed.
			OnYesClick(null, null);
		}
		else if (e.Key == Key.Escape)
		{
			OnNoClick(null, null);
		}
	}
}
