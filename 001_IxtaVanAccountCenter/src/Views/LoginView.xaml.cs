/*
 * Hosts the login pages in a Frame that starts at the login ShellView. Each page the frame shows
 * gets this control's LoginViewModel, whose LoginSuccess calls the onLogined callback. Navigation
 * arrives two ways: clicks that bubble up with a Tag (a pack URI, goback or gohome), and
 * LoginUserEventArgs from the event bus while the window is open. Those messages can also show
 * toasts or close the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using IxtaVan.AccountCenter.Events;
using IxtaVan.AccountCenter.ViewModels;
using IxtaVan.Core.Attributes;
using IxtaVan.Core.Interfaces;
using IxtaVan.SharedEventBus;
using CommunityToolkit.Mvvm.Messaging;
using ServiceLocation;

namespace IxtaVan.AccountCenter.Views;

[DialogID("LoginView", IsTopmost = true, IsMode = false, IsUnique = true)]
[DialogTitle("登录")]
public partial class LoginView : UserControl, IRecipient<LoginUserEventArgs>
{
	private LoginViewModel loginViewModel;

	public LoginView(Action onLogined)
	{
		InitializeComponent();
		PART_Frame.Navigated += OnFrameNavigated;
		base.Loaded += OnLoaded;
		base.DataContext = (loginViewModel = new LoginViewModel());
		loginViewModel.LoginSuccess += delegate
		{
			onLogined();
		};
	}

	private void OnFrameNavigated(object sender, NavigationEventArgs e)
	{
		// Frame content does not inherit the DataContext of the Frame's parent, so each page is
		// given it explicitly.
		if (e.Content is FrameworkElement frameworkElement)
		{
			frameworkElement.DataContext = base.DataContext;
		}
	}

	private void OnLoaded(object sender, RoutedEventArgs e)
	{
		base.Loaded -= OnLoaded;
		Window window = Window.GetWindow(this);
		window.Closed += OnWindowClosed;
		ServiceLocator.GetEventBus().Register<LoginUserEventArgs>(this, Utils.ViewDefines.LoginView);
	}

	private void OnWindowClosed(object sender, EventArgs e)
	{
		if (sender is Window window)
		{
			window.Closed -= OnWindowClosed;
			ServiceLocator.GetEventBus().Remove<LoginUserEventArgs>(this, Utils.ViewDefines.LoginView);
			if (loginViewModel != null)
			{
				loginViewModel.StopAll();
			}
		}
	}

	public void Receive(LoginUserEventArgs message)
	{
		if (message == null)
		{
			return;
		}
		LoginUserEventArgs.ArgType type = message.Type;
		if (type == LoginUserEventArgs.ArgType.Nav)
		{
			string tabStr = message.Content;
			if (!string.IsNullOrWhiteSpace(tabStr))
			{
				Uri targetPage = new Uri(tabStr);
				Application.Current.Dispatcher.Invoke(delegate
				{
					PART_Frame.Navigate(targetPage);
				});
			}
		}
		else if (type == LoginUserEventArgs.ArgType.Info)
		{
			PART_ToastContainer.DisplayInfo(message.Title, message.Content);
		}
		else if (type == LoginUserEventArgs.ArgType.Error)
		{
			PART_ToastContainer.DisplayError(message.Title, message.Content);
		}
		else if (type == LoginUserEventArgs.ArgType.CloseWindow)
		{
			Window.GetWindow(this).Close();
		}
	}

	private void OnButtonClick(object sender, RoutedEventArgs e)
	{
		if (!(e.OriginalSource is ButtonBase { Tag: var tag } buttonBase))
		{
			return;
		}
		string text = tag as string;
		if (string.IsNullOrWhiteSpace(text))
		{
			return;
		}
		// Tags that start with pack are treated as page URIs. Any other tag except goback or
		// gohome is ignored and the click stays unhandled.
		if (!text.StartsWith("pack"))
		{
			if (text == "goback")
			{
				if (PART_Frame.CanGoBack)
				{
					PART_Frame.GoBack();
				}
				return;
			}
			if (!(text == "gohome"))
			{
				return;
			}
			PART_Frame.Navigate(new Uri("pack://application:,,,/IxtaVan.AccountCenter;component/Views/Login/ShellView.xaml"));
			// Navigate to a URI completes later, so this handler runs when home has loaded and
			// then clears the history behind it.
			PART_Frame.Navigated += OnHomeNavigated;
		}
		else
		{
			Uri targetPage = new Uri(text);
			Application.Current.Dispatcher.Invoke(delegate
			{
				PART_Frame.Navigate(targetPage);
			});
			// Marking the click handled stops it from bubbling further once the navigation has
			// been queued.
			e.Handled = true;
		}
	}

	private void OnHomeNavigated(object sender, NavigationEventArgs e)
	{
		// With nothing to go back or forward to there is no history to clear, and the handler
		// stays attached for a later navigation.
		if (!PART_Frame.CanGoBack && !PART_Frame.CanGoForward)
		{
			return;
		}
		foreach (IOnClosed item in PART_Frame.BackStack.OfType<IOnClosed>())
		{
			item.OnClose();
		}
		// RemoveBackEntry returns null once the back stack is empty, so the loop removes every
		// history entry.
		JournalEntry journalEntry = PART_Frame.RemoveBackEntry();
		while (journalEntry != null)
		{
			journalEntry = PART_Frame.RemoveBackEntry();
		}
		PART_Frame.Navigated -= OnHomeNavigated;
		GC.Collect();
	}
}
