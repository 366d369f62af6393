/*
 * Code-behind for the paged component gallery. It creates its own ComponentGalleryViewModel on
 * load and asks it to append the next page when the user nears the bottom of the scroll area or
 * the load-next-page handler runs, and to search on Enter. Scroll events and downward wheel events
 * go through TryRequestNextPage, which starts the shared DelayMessageInvoker; that invoker's
 * OnTime event calls AppendNextPage. Scrolling also toggles a back-to-top button, while a pulsing
 * animation runs on the loading overlay.
 */
using IxtaVan.ComponentMarket.ViewModels;
using IxtaVan.Theme.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace IxtaVan.ComponentMarket.Views.ComponentGallery
{
    public partial class ComponentGalleryView : UserControl
    {
        readonly DelayMessageInvoker delayToLoad;
        ComponentGalleryViewModel _viewModel;

        public ComponentGalleryView()
        {
            // The 350 ms span configures the invoker that every scroll-driven page request passes
            // through.
            delayToLoad = new DelayMessageInvoker(TimeSpan.FromMilliseconds(350));
            InitializeComponent();
            Loaded += ComponentGalleryView_Loaded;
            PART_ScrollViewer.ScrollChanged += PART_ScrollViewer_ScrollChanged;
            PART_ScrollViewer.PreviewMouseWheel += PART_ScrollViewer_PreviewMouseWheel;
            delayToLoad.OnTime += DelayToLoad_OnTime;
            StartLoadingAnimation();

        }

        private void ComponentGalleryView_Loaded(object sender, RoutedEventArgs e)
        {
            // Each Loaded builds a fresh view model and replaces DataContext, so bindings point at
            // the instance held in _viewModel.
            DataContext = _viewModel = new ComponentGalleryViewModel();
            Unloaded -= UserControl_Unloaded;
            Unloaded += UserControl_Unloaded;
            PART_ScrollViewer.ScrollChanged -= PART_ScrollViewer_ScrollChanged;
            PART_ScrollViewer.ScrollChanged += PART_ScrollViewer_ScrollChanged;
            PART_ScrollViewer.PreviewMouseWheel -= PART_ScrollViewer_PreviewMouseWheel;
            PART_ScrollViewer.PreviewMouseWheel += PART_ScrollViewer_PreviewMouseWheel;
            delayToLoad.OnTime -= DelayToLoad_OnTime;
            delayToLoad.OnTime += DelayToLoad_OnTime;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= UserControl_Unloaded;
            _viewModel = null;
            DataContext = null;
            PART_ScrollViewer.ScrollChanged -= PART_ScrollViewer_ScrollChanged;
            PART_ScrollViewer.PreviewMouseWheel -= PART_ScrollViewer_PreviewMouseWheel;
            delayToLoad.OnTime -= DelayToLoad_OnTime;
        }

        private void StartLoadingAnimation()
        {
            // Opacity runs from 0.6 to 1 in 0.4 s and back, so one full pulse takes 0.8 s and
            // repeats without end.
            DoubleAnimation opacityAnimation = new DoubleAnimation(0.6, 1, TimeSpan.FromSeconds(0.4));
            opacityAnimation.RepeatBehavior = RepeatBehavior.Forever;
            opacityAnimation.AutoReverse = true;
            PART_LoadingGrid.BeginAnimation(Grid.OpacityProperty, opacityAnimation);
        }

        private void PART_ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            TryRequestNextPage();
            // The button stays hidden while the scroll offset is within the top 50 units.
            if (PART_ScrollViewer.VerticalOffset <= 50)
            {
                PART_ToTopButton.Visibility = Visibility.Hidden;
            }
            else
            {
                PART_ToTopButton.Visibility = Visibility.Visible;
            }
        }

        private void PART_ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A positive Delta is upward scrolling and zero is no movement; only a downward turn
            // can reach the bottom, so only that requests a page.
            if (e.Delta >= 0)
            {
                return;
            }
            TryRequestNextPage();
        }

        private void TryRequestNextPage()
        {
            // Requests a page once the bottom edge of the viewport passes 95% of the content
            // height. With an extent of 2000 and a viewport of 600 the threshold is 1900, so
            // offset 1300 returns and offset 1301 starts the invoker.
            if (PART_ScrollViewer.VerticalOffset + PART_ScrollViewer.ViewportHeight <= PART_ScrollViewer.ExtentHeight * 0.95)
            {
                return;
            }
            delayToLoad.Start(null);
        }

        private void DelayToLoad_OnTime(object sender, EventArgs e)
        {
            _viewModel.AppendNextPage();
        }

        private void PART_LoadNextPageButton_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.AppendNextPage();
        }

        private void PART_SearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                _viewModel.Search();
            }
        }

        private void PART_ToTopButton_Click(object sender, RoutedEventArgs e)
        {
            PART_ScrollViewer.ScrollToTop();
            PART_ToTopButton.Visibility = Visibility.Hidden;
        }
    }
}
