/*
 * The market's main view: a header (user, membership, gallery / my-components buttons), a Frame that
 * shows the gallery, my components and a component's detail, and a toast area. Navigation, back and
 * notices arrive as ComponentMarketEventArgs on the event bus under ViewDefines.MarketView. The page
 * navigated to gets the ExtraData of the message as its DataContext (my components gets the shell's
 * MyComponentsViewModel). Closing the window disposes the view model, which saves compconfig.xml.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using CommunityToolkit.Mvvm.Messaging;
using IxtaVan.ComponentMarket.Events;
using IxtaVan.ComponentMarket.Utils;
using IxtaVan.ComponentMarket.ViewModels;
using IxtaVan.ComponentMarket.Views.MyComponents;
using IxtaVan.Core.Attributes;
using ServiceLocator;

namespace IxtaVan.ComponentMarket.Views
{
    [DialogID("ComponentMarket", IsUnique = true)]
    [DialogTitle("功能魔方")]
    public partial class ShellView : UserControl, IRecipient<ComponentMarketEventArgs>
    {
        private readonly ShellViewModel viewModel;

        /// <summary>
        /// DataContext for the next page the frame shows.
        /// </summary>
        private object nextPageData;

        public ShellView()
        {
            InitializeComponent();
            DataContext = viewModel = new ShellViewModel();
            PART_Frame.Navigated += OnFrameNavigated;
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= OnLoaded;
            IocHelper.GetEventBus().Register<ComponentMarketEventArgs>(this, ViewDefines.MarketView);
            Window.GetWindow(this).Closed += OnWindowClosed;
        }

        private void OnWindowClosed(object sender, EventArgs e)
        {
            ((Window)sender).Closed -= OnWindowClosed;
            IocHelper.GetEventBus().Remove<ComponentMarketEventArgs>(this, ViewDefines.MarketView);
            viewModel.Dispose();
        }

        private void OnFrameNavigated(object sender, NavigationEventArgs e)
        {
            if (e.Content is MyComponentsView myComponentsView)
            {
                myComponentsView.DataContext = viewModel.MyComponentsViewModel;
            }
            else if (e.Content is FrameworkElement page && nextPageData != null)
            {
                page.DataContext = nextPageData;
            }
            nextPageData = null;
        }

        private void OnNavButtonClick(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is ButtonBase { Tag: string uri })
            {
                PART_Frame.Navigate(new Uri(uri));
            }
        }

        public void Receive(ComponentMarketEventArgs message)
        {
            Dispatcher.Invoke(() =>
            {
                switch (message.Type)
                {
                    case ComponentMarketEventArgs.ArgType.NavigateTo:
                        nextPageData = message.ExtraData;
                        PART_Frame.Navigate(new Uri(message.Uri));
                        break;
                    case ComponentMarketEventArgs.ArgType.Back:
                        if (PART_Frame.CanGoBack)
                            PART_Frame.GoBack();
                        break;
                    case ComponentMarketEventArgs.ArgType.Notice:
                        _ = PART_ToastContainer.DisplayInfo(message.Title, message.Content);
                        break;
                    case ComponentMarketEventArgs.ArgType.Error:
                        _ = PART_ToastContainer.DisplayError(message.Title, message.Content);
                        break;
                }
            });
        }
    }
}
