/*
 * Shows a modal-style notice: an icon chosen by the notify level, the message text, and a
 * Cancel/OK pair defined in the XAML. Both buttons end the dialog through
 * WindowService.CloseDialog, passing false for Cancel and true for OK, so the caller reads the
 * choice from that result.
 */
using System;
using IxtaVan.Desktop.Controls;
using IxtaVan.Desktop.Service;
using System.Windows;
using Button = IxtaVan.Theme.UI.ExButton;
using MessageBoxButton = System.Windows.MessageBoxButton;
using Image = System.Windows.Controls.Image;
using TextBlock = System.Windows.Controls.TextBlock;
using StackPanel = System.Windows.Controls.StackPanel;
using BitmapImage = System.Windows.Media.Imaging.BitmapImage;

namespace IxtaVan.Desktop.Notification
{
    /// <summary>
    /// NotifyDialog.xaml 的交互逻辑
    /// </summary>
    public partial class NotifyDialog : AWindowBase
    {
        /// <summary>
        /// The messageBoxButton argument changes nothing, so the XAML's two buttons always appear.
        /// </summary>
        public NotifyDialog(NotifyLevelEnum notifyLevel, string content, MessageBoxButton messageBoxButton)
        {
            InitializeComponent();
            // Normal, Warn, Error and Info each select their own icon from the assembly's Notify
            // assets. Unknown leaves PART_Image without a source.
            switch (notifyLevel)
            {
                case NotifyLevelEnum.Unknown:
                    break;
                case NotifyLevelEnum.Normal:
                    this.PART_Image.Source = new BitmapImage(new Uri("pack://application:,,,/IxtaVan.Desktop;component/Resources/Assets/Notify/tip.png", UriKind.Absolute));
                    break;
                case NotifyLevelEnum.Warn:
                    this.PART_Image.Source = new BitmapImage(new Uri("pack://application:,,,/IxtaVan.Desktop;component/Resources/Assets/Notify/warning.png", UriKind.Absolute));
                    break;
                case NotifyLevelEnum.Error:
                    this.PART_Image.Source = new BitmapImage(new Uri("pack://application:,,,/IxtaVan.Desktop;component/Resources/Assets/Notify/error.png", UriKind.Absolute));
                    break;
                case NotifyLevelEnum.Info:
                    this.PART_Image.Source = new BitmapImage(new Uri("pack://application:,,,/IxtaVan.Desktop;component/Resources/Assets/Notify/info.png", UriKind.Absolute));
                    break;
            }
            // The text block wraps at a maximum width of 360, and the window sizes itself to its
            // content.
            this.PART_TextInfo.Text = content;
            switch (messageBoxButton)
            {
                case MessageBoxButton.OK:
                    break;
                case MessageBoxButton.OKCancel:
                    break;
                case MessageBoxButton.YesNoCancel:
                    break;
                case MessageBoxButton.YesNo:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Wired to the 取消 button in the XAML; it closes with a false result.
        /// </summary>
        private void ButtonClose(object sender, RoutedEventArgs e)  //执行取消
        {
            WindowService.CloseDialog(this, false);
        }
        /// <summary>
        /// Wired to the 确定 button in the XAML; it closes with a true result.
        /// </summary>
        private void ButtonYes(object sender, RoutedEventArgs e)    //执行确认
        {
            WindowService.CloseDialog(this, true);
        }
    }
}
