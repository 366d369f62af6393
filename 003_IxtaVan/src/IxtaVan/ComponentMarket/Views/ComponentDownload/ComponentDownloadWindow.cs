/*
 * The window of the repair/update download: it shows ComponentDownloadView over the given view model.
 */
using ComponentDownload;
using System.Windows;

namespace IxtaVan.ComponentMarket.Views.ComponentDownload
{
    internal class ComponentDownloadWindow : Window
    {
        public ComponentDownloadWindow(ComponentDownloadViewModel viewModel)
        {
            Title = "修复与更新";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            DataContext = viewModel;
            Content = new ComponentDownloadView();
        }
    }
}
