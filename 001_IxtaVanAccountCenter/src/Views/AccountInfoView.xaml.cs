/*
 * Hosts the personal account screen. A view model, either supplied or created here, becomes the
 * DataContext, and once loaded the control subscribes to AccountInfoEventArgs on the event bus
 * under a fixed key. Incoming messages switch the ShellView tab, show info or error toasts, or
 * close the window and open the login window. Closing the host window unsubscribes and disposes
 * the view model, so the subscription lives exactly as long as the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxtaVan.AccountCenter.Events;
using IxtaVan.AccountCenter.Helpers;
using IxtaVan.AccountCenter.ViewModels;
using IxtaVan.Core.Attributes;
using IxtaVan.SharedEventBus;
using CommunityToolkit.Mvvm.Messaging;
using ServiceLocation;

namespace IxtaVan.AccountCenter.Views;

[DialogID("AccountInfoView", IsTopmost = true, IsMode = false, IsUnique = true)]
[DialogTitle("个人中心")]
[WindowHelpInfo("https://docs.example/wiki/account-center")]
public partial class AccountInfoView : UserControl, IRecipient<AccountInfoEventArgs>
{
	private AccountInfoViewModel accountInfoViewModel;

	public AccountInfoView()
		: this(null)
	{
	}

	public AccountInfoView(AccountInfoViewModel viewModel)
	{
		InitializeComponent();
		base.Loaded += OnLoaded;
		if (viewModel == null)
		{
			viewModel = new AccountInfoViewModel();
		}
		base.DataContext = (accountInfoViewModel = viewModel);
	}

	private void OnLoaded(object sender, RoutedEventArgs e)
	{
		// Unhooked at once because WPF can raise Loaded again, for example after re-parenting, and
		// that would register a second time.
		base.Loaded -= OnLoaded;
		Window window = Window.GetWindow(this);
		window.Closed += OnWindowClosed;
		ServiceLocator.GetEventBus().Register<AccountInfoEventArgs>(this, Utils.ViewDefines.AccountInfoView);
	}

	private void OnWindowClosed(object sender, EventArgs e)
	{
		if (sender is Window window)
		{
			window.Closed -= OnWindowClosed;
			ServiceLocator.GetEventBus().Remove<AccountInfoEventArgs>(this, Utils.ViewDefines.AccountInfoView);
			if (accountInfoViewModel != null)
			{
				accountInfoViewModel.Dispose();
			}
		}
	}

	public void Receive(AccountInfoEventArgs message)
	{
		if (message == null)
		{
			return;
		}
		switch (message.Type)
		{
		case AccountInfoEventArgs.ArgType.Nav:
		{
			string tabStr = message.Content;
			if (string.IsNullOrWhiteSpace(tabStr))
			{
				break;
			}
			// Run through the application dispatcher so the tab change happens on the UI thread,
			// whichever thread sent the message.
			Application.Current.Dispatcher.Invoke(delegate
			{
				PART_ShellView.SetContent(tabStr);
			});
			break;
		}
		case AccountInfoEventArgs.ArgType.Info:
			PART_ToastContainer.DisplayInfo(message.Title, message.Content);
			break;
		case AccountInfoEventArgs.ArgType.Error:
			PART_ToastContainer.DisplayError(message.Title, message.Content);
			break;
		case AccountInfoEventArgs.ArgType.CloseWindow:
			// Close raises Closed synchronously, so OnWindowClosed unregisters and disposes before
			// the login window opens.
			Window.GetWindow(this).Close();
			WindowHelper.OpenLoginWindow();
			break;
		}
	}
}
