/*
 * The pay window's content: a header (title, back, close), a frame that shows the console, waiting
 * and completed pages, and a toast area. It owns the PayViewModel, hands it to every page the frame
 * shows, and follows the view model's PayEventArgs messages (Nav, Info, Error, CloseWindow) on the
 * event bus under ViewDefines.PayViewKey from its construction, before the view model starts
 * loading, until its window closes. Closing the window unsubscribes and disposes the view model,
 * which stops the order polling.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using CommunityToolkit.Mvvm.Messaging;
using IxtaVan.Core.Attributes;
using IxtaVan.Pay.Enums;
using IxtaVan.Pay.Events;
using IxtaVan.Pay.Utils;
using IxtaVan.Pay.ViewModels;
using ServiceLocation;

namespace IxtaVan.Pay.Views
{
    [DialogID("PayShellView", IsTopmost = true, IsMode = false, IsUnique = true)]
    [DialogTitle("支付")]
    public partial class ShellView : UserControl, IRecipient<PayEventArgs>
    {
        private readonly PayViewModel payViewModel;

        public ShellView(PayViewEnum payViewType, long id)
        {
            InitializeComponent();
            IocHelper.GetEventBus().Register<PayEventArgs>(this, ViewDefines.PayViewKey);
            DataContext = payViewModel = new PayViewModel(payViewType, id);
            var page = payViewType == PayViewEnum.CoinPay ? "CoinPayConsoleView.xaml" : "ProPayConsoleView.xaml";
            PART_Frame.Navigate(new Uri("pack://application:,,,/IxtaVan.Pay;component/Views/" + page));
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= OnLoaded;
            Window.GetWindow(this).Closed += OnWindowClosed;
        }

        private void OnWindowClosed(object sender, EventArgs e)
        {
            ((Window)sender).Closed -= OnWindowClosed;
            IocHelper.GetEventBus().Remove<PayEventArgs>(this, ViewDefines.PayViewKey);
            payViewModel.Dispose();
        }

        private void OnFrameNavigated(object sender, NavigationEventArgs e)
        {
            if (e.Content is FrameworkElement page)
            {
                page.DataContext = payViewModel;
            }
        }

        public void Receive(PayEventArgs message)
        {
            if (message == null)
            {
                return;
            }
            Dispatcher.Invoke(() =>
            {
                switch (message.Type)
                {
                    case PayEventArgs.ArgType.Nav:
                        PART_Frame.Navigate(new Uri(message.Uri));
                        break;
                    case PayEventArgs.ArgType.Info:
                        _ = PART_ToastContainer.DisplayInfo(message.Title, message.Content);
                        break;
                    case PayEventArgs.ArgType.Error:
                        _ = PART_ToastContainer.DisplayError(message.Title, message.Content);
                        break;
                    case PayEventArgs.ArgType.CloseWindow:
                        Window.GetWindow(this)?.Close();
                        break;
                }
            });
        }
    }
}
