/*
 * Code-behind for the download screen. Once loaded it spins the timer icon. Its buttons either
 * cancel loading and close the host window, or launch the studio application and then do the same.
 */
using ComponentDownload;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using IxtaVan.InstallCore;

namespace IxtaVan.ComponentMarket.Views.ComponentDownload
{
    public partial class ComponentDownloadView : UserControl
    {
        public ComponentDownloadView()
        {
            InitializeComponent();
            Loaded += ComponentDownloadView_Loaded;
        }

        private void ComponentDownloadView_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing keeps the spin from being restarted if the control loads again.
            Loaded -= ComponentDownloadView_Loaded;
            AnimateIcon();
        }

        private void AnimateIcon()
        {
            var rotateAnimation = new DoubleAnimation();
            rotateAnimation.Duration = new Duration(TimeSpan.FromSeconds(1));
            rotateAnimation.RepeatBehavior = RepeatBehavior.Forever;
            rotateAnimation.From = 0;
            rotateAnimation.To = 360;
            // Turns timerRotation from 0 to 360 degrees every second, forever; the XAML centres
            // RenderTransformOrigin so the icon spins in place.
            timerRotation.BeginAnimation(System.Windows.Media.RotateTransform.AngleProperty, rotateAnimation);
        }

        private void PART_CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Without a ComponentDownloadViewModel as DataContext, the button does nothing and the
            // window stays open.
            if (!(DataContext is ComponentDownloadViewModel viewModel))
            {
                return;
            }
            viewModel.CancelLoading();
            Window.GetWindow(this).Close();
        }

        private void PART_OpenStuidoButton_Click(object sender, RoutedEventArgs e)
        {
            SoftwareOperator.TryGetSoftwarePath(Softwares.Stuido, out string path);
            // Only a blank path stops the launch. The process starts before the DataContext check,
            // so it runs even if the window then stays open.
            if (!string.IsNullOrWhiteSpace(path))
            {
                Process.Start(path);
                if (!(DataContext is ComponentDownloadViewModel viewModel))
                {
                    return;
                }
                viewModel.CancelLoading();
                Window.GetWindow(this).Close();
            }
        }

        private void PART_CancelDownloadButton_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
