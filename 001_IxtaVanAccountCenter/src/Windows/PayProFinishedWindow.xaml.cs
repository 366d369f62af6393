/*
 * Shows a confirmation message that the caller puts into PART_MessageTextBox. Both buttons reach
 * one window-level Click handler, which reads their Tag, and either one just closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.AccountCenter.Windows;

public partial class PayProFinishedWindow : Window
{
	public PayProFinishedWindow()
	{
		InitializeComponent();
	}

	private void OnButtonClick(object sender, RoutedEventArgs e)
	{
		if (!(e.OriginalSource is Button { Tag: var tag } button))
		{
			return;
		}
		string text = tag as string;
		if (string.Equals("cancel", text, StringComparison.OrdinalIgnoreCase))
		{
			Close();
		}
		else if (string.Equals("ok", text, StringComparison.OrdinalIgnoreCase))
		{
			Close();
		}
	}
}
