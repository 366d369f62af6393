/*
 * Redeems a voucher code typed into PART_TextBox. The ok button reads the stored user's token and
 * sends it with the code to the online redeem call. On success it broadcasts a purchase event on
 * the shared event bus, closes this window and opens a modal confirmation that shows the response
 * tip. The cancel button only closes.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using IxtaVan.Pro.Events;
using IxtaVan.Storage;
using IxtaVan.Storage.Models;
using IxtaVan.Theme.Controls;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Dto.VIP;
using Dorlatra.CyteLor.Vo.VIP;
using ServiceLocation;

namespace IxtaVan.AccountCenter.Windows;

public partial class PayProWindow : Window
{
	public PayProWindow()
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
			Redeem();
		}
	}

	private async void Redeem()
	{
		string code = PART_TextBox.Text;
		// A blank or whitespace-only code shows a notice and returns, so it never reaches the
		// service.
		if (string.IsNullOrWhiteSpace(code))
		{
			NoticeHelper.ShowOk("券码不能为空", "券码不能为空", null);
			return;
		}
		string token = ServiceLocator.GetStorageService().Get<UserInfo>().Token;
		RedeemVipResponseDto response = await API.RedeemVip(new RedeemVipRequestVo(token, code));
		if (!response.Success)
		{
			NoticeHelper.ShowOk("兑换失败", response.Message, null);
			return;
		}
		// The event is sent before this window closes and before ShowDialog blocks, so listeners
		// learn of the purchase while the confirmation is still open.
		ServiceLocator.GetEventBus().Send(new ProductPayedEventArgs(), "ProMemberPayed46843534941sss");
		Close();
		PayProFinishedWindow finishedWindow = new PayProFinishedWindow();
		finishedWindow.PART_MessageTextBox.Text = response.Tip;
		finishedWindow.ShowDialog();
	}

	private void OnQuestionClick(object sender, RoutedEventArgs e)
	{
		Process.Start(new ProcessStartInfo("https://docs.example/wiki/redeem-code#question") { UseShellExecute = true });
	}
}
