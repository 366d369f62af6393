/*
 * Hosts a Page or UserControl in a borderless, styled dialog whose look comes from the
 * AWindow.xaml resource dictionary and whose resize edges come from a WindowChrome. The
 * constructors and Init overloads set the content, style and Topmost, and record the hosted
 * element. On close, the window's size and position are saved to the local database under a dialog
 * id taken from the hosted element's type. The application then shuts down, either at once from
 * the close button or, after a delay, once no other window remains.
 */
using IxtaVan.Desktop.Controls;
using IxtaVan.Desktop.Database;
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.Models;
using CommunityToolkit.Mvvm.DependencyInjection;
using LiteDB;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;
using System.Windows.Threading;
using WinForms = System.Windows.Forms;

namespace IxtaVan.Desktop.Controls
{
    /// <summary>
    /// 自定义风格的对话框
    /// </summary>
    public class AWindow : AWindowBase
    {
        public AWindow()
        {
            WindowStyle = WindowStyle.None;
            Resources = new ResourceDictionary() { Source = new Uri("pack://application:,,,/GarroRio;component/Controls/AWindow.xaml") };
            // The style is looked up in the dictionary just loaded, so Resources must be set
            // before Style.
            Style = Resources["AnIm.AWindow.PrimaryStyle"] as Style;
            SetWindowChrome();
        }

        private void SetWindowChrome()
        {
            // With WindowStyle.None there is no system frame, so the chrome supplies the resize
            // border and a drag area at the top.
            WindowChrome chrome = new WindowChrome
            {
                ResizeBorderThickness = new Thickness(5, 5, 5, 5),//窗体预留的鼠标触发缩放大小
                CaptionHeight = 10,//窗体非工作区的顶端高度
            };
            WindowChrome.SetWindowChrome(this, chrome);
        }

        public AWindow(System.Windows.Controls.UserControl userControl)
        {
            AllowsTransparency = true;
            WindowStyle = WindowStyle.None;
            Content = userControl;
            // DialogHelper decides from the control's type whether this dialog stays above other
            // windows.
            Topmost = DialogHelper.IsTopmost(userControl.GetType()); // 解决置顶问题
            Resources = new ResourceDictionary() { Source = new Uri("pack://application:,,,/GarroRio;component/Controls/AWindow.xaml") };
            Style = Resources["AnIm.AWindow.PrimaryStyle"] as Style;
            SetWindowChrome();
            this.hostedElement = userControl;
        }

        protected override void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting DialogResult throws InvalidOperationException when the window was not
                // opened with ShowDialog, so that error is ignored.
                DialogResult = false;
            }
            catch { }
            Close();
            // Closing through this button ends the whole application, not just this dialog.
            Application.Current.Shutdown();
        }

        public AWindow(System.Windows.FrameworkElement frameworkElement)
        {
            // Any element that is neither a Page nor a UserControl leaves the window without
            // content or style.
            if (frameworkElement is System.Windows.Controls.Page)
            {
                Init(frameworkElement as System.Windows.Controls.Page);
                return;
            }

            if (frameworkElement is System.Windows.Controls.UserControl)
            {
                Init(frameworkElement as System.Windows.Controls.UserControl);
                return;
            }

            return;
        }


        public void Init(System.Windows.Controls.Page page)
        {
            AllowsTransparency = true;
            WindowStyle = WindowStyle.None;
            this.hostedElement = page;

            Frame frame = new Frame();
            frame.Content = page;
            Content = frame;
            Topmost = DialogHelper.IsTopmost(page.GetType()); // 解决置顶问题
            Resources = new ResourceDictionary() { Source = new Uri("pack://application:,,,/GarroRio;component/Controls/AWindow.xaml") };
            Style = Resources["AnIm.AWindow.PrimaryStyle"] as Style;
            SetWindowChrome();
        }

        public void Init(System.Windows.Controls.UserControl userControl)
        {
            AllowsTransparency = true;
            WindowStyle = WindowStyle.None;
            Content = userControl;
            Topmost = DialogHelper.IsTopmost(userControl.GetType()); // 解决置顶问题
            Resources = new ResourceDictionary() { Source = new Uri("pack://application:,,,/GarroRio;component/Controls/AWindow.xaml") };
            Style = Resources["AnIm.AWindow.PrimaryStyle"] as Style;
            SetWindowChrome();
            this.hostedElement = userControl;
        }


        /// <summary>
        /// 展示帮助按钮
        /// </summary>
        /// <param name="helpLink">帮助文档URL</param>
        public void SetHelpButtonVisible(string helpLink)
        {
            base.HelpLink = helpLink;
        }

        // 对话框链接拓展
        internal System.Windows.FrameworkElement hostedElement;


        protected override void OnClosed(EventArgs e)
        {
            // The record is keyed by the hosted element's type, so every dialog hosting the same
            // type shares one record; without a hosted element, the window's own type is used.
            if (this.hostedElement != null)
            {
                Database.Access.Hardware(db =>
                {
                    var col = db.GetCollection<WindowPageInfo>();
                    WindowPageInfo window = new()
                    {
                        Id = DialogHelper.GetDialogId(hostedElement.GetType()),
                        Width = (int)this.Width,
                        Height = (int)this.Height,
                        Left = (int)this.Left,
                        Top = (int)this.Top,
                    };
                    // Upsert overwrites the earlier record with the same id; sizes and positions
                    // are truncated to whole units, e.g. a Width of 640.7 is stored as 640.
                    col.Upsert(window);
                });
            }
            else
            {
                Database.Access.Hardware(db =>
                {
                    var col = db.GetCollection<WindowPageInfo>();
                    WindowPageInfo window = new()
                    {
                        Id = DialogHelper.GetDialogId(this.GetType()),
                        Width = (int)this.Width,
                        Height = (int)this.Height,
                        Left = (int)this.Left,
                        Top = (int)this.Top,
                    };
                    col.Upsert(window);
                });
            }
            // Task 防止主线程堵塞，异步关机
            Task.Run(() =>
            {
                // 延迟10秒，等待PVU类型的对话框加载完成
                System.Threading.Thread.Sleep(10000);
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // Shutdown happens only when at most one window is still listed, so other open
                    // dialogs keep the application alive.
                    if (System.Windows.Application.Current.Windows.Count <= 1)
                    {
                        System.Windows.Application.Current.Shutdown();
                    }
                });
            });
            base.OnClosed(e);
        }
    }
}
