/*
 * An empty page shown as a titled dialog; its constructor only loads its markup.
 */
using IxtaVan.Core.Attributes;
using System.Windows.Controls;

namespace IxtaVan.Desktop.Pages;

[DialogTitle("PPAM编辑器")]
[DialogID("PPAMEditPage")]
public partial class PPAMEditPage : Page
{
	public PPAMEditPage()
	{
		InitializeComponent();
	}
}
