/*
 * Hosts the forgotten-password pages in a frame and turns LoginUserEventArgs messages into frame
 * navigation, info or error toasts, or closing the window. Messages arrive on the shared
 * event bus under a fixed token and through the Received event of a ForgotPasswordViewModel2
 * DataContext. Both subscriptions start on the first Loaded and end when the window closes. Each
 * page the frame loads inherits this control's DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using IxtaVan.AccountCenter.Events;
using IxtaVan.AccountCenter.ViewModels;
using IxtaVan.Core.Attributes;
using IxtaVan.SharedEventBus;
using CommunityToolkit.Mvvm.Messaging;
using ServiceLocation;

namespace IxtaVan.AccountCenter.Views.Login.ForgotPassword;

[DialogTitle("修改密码")]
public partial class ShellView : UserControl, IRecipient<LoginUserEventArgs>
{
    public ShellView()
    {
        Loaded += OnLoaded;
        InitializeComponent();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Unsubscribing first makes the setup run only once, since Loaded can fire again whenever
        // the control re-enters the visual tree.
        Loaded -= OnLoaded;

        var window = Window.GetWindow(this);
        window.Closed += OnClosed;

        ServiceLocator.GetEventBus().Register<LoginUserEventArgs>(this, Utils.ViewDefines.LoginView);

        // The view-model subscription is made only if the DataContext is already a
        // ForgotPasswordViewModel2 when the control loads.
        if (DataContext is ForgotPasswordViewModel2 vm)
        {
            vm.Received += OnReceived;
        }
    }

    private void OnReceived(object? sender, LoginUserEventArgs e)
    {
        Receive(e);
    }

    private void OnClosed(object? sender, EventArgs eventArgs)
    {
        if (sender is not Window window)
        {
            return;
        }

        window.Closed -= OnClosed;

        // Uses the same token as the registration in OnLoaded, so it removes exactly that
        // subscription.
        ServiceLocator.GetEventBus().Remove<LoginUserEventArgs>(this, Utils.ViewDefines.LoginView);

        if (DataContext is ForgotPasswordViewModel2 vm)
        {
            vm.Received -= OnReceived;
        }
    }

    private void PART_Frame_OnLoadCompleted(object sender, NavigationEventArgs e)
    {
        if (e.Content is FrameworkElement element)
        {
            element.DataContext = DataContext;
        }
    }

    public void Receive(LoginUserEventArgs message)
    {
        if (message == null)
        {
            return;
        }

        switch (message.Type)
        {
            case LoginUserEventArgs.ArgType.Nav:
            {
                var content = message.Content;
                // Blank Nav content is dropped. Any other content must parse as an absolute URI.
                if (string.IsNullOrWhiteSpace(content))
                {
                    return;
                }

                var uri = new Uri(content);
                // Dispatcher.Invoke runs the navigation on the UI thread and waits for it, so
                // messages raised on other threads can still drive the frame.
                Application.Current.Dispatcher.Invoke(() => { PART_Frame.Navigate(uri); });
                break;
            }
            case LoginUserEventArgs.ArgType.Info:
                PART_ToastContainer.DisplayInfo(message.Title, message.Content);
                break;
            case LoginUserEventArgs.ArgType.Error:
                PART_ToastContainer.DisplayError(message.Title, message.Content);
                break;
            case LoginUserEventArgs.ArgType.CloseWindow:
                Window window = Window.GetWindow(this);
                window.Close();
                break;
        }
    }
}
