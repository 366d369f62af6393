/*
 * A page holding a single button, PART_loginErrorButton, built entirely from its markup.
 */
using System.Windows.Controls;

namespace IxtaVan.AccountCenter.Views.Login;

public partial class AfterWeixinScanView : UserControl
{
	public AfterWeixinScanView()
	{
		InitializeComponent();
	}
}
