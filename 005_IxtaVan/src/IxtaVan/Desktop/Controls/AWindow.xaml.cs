/*
 * Hosts a page or user control in a borderless, resizable window styled from a shared resource
 * dictionary, and saves the window's size and position when it closes. A constructor or Init sets
 * content, topmost flag, style and chrome and records contentElement. OnClosed uses that element's
 * type, or the window's own type when none was set, as the key of the record it writes. The close
 * button routes through WindowService instead of closing directly.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;
using IxtaVan.Desktop.Service;
using System.Windows.Controls.Primitives;
using IxtaVan.Desktop.Database;
using IxtaVan.Desktop.Models;
using LiteDB;
using IxtaVan.Desktop.Helper;

namespace IxtaVan.Desktop.Controls
{
    public class AWindow : AWindowBase
    {
        /// <summary>
        /// Content whose type keys the saved size and position; stays null with the parameterless
        /// constructor.
        /// </summary>
        internal FrameworkElement? contentElement;
        public AWindow() : base()
        {
            WindowStyle = WindowStyle.None; // 见CSDN《WPF使自定义窗口支持拉伸》
            // The whole Resources dictionary is replaced before the style is fetched by key; a
            // missing key leaves Style null through the as cast.
            Resources = new ResourceDictionary() { Source = new Uri("pack://application:,,,/IxtaVan.Desktop;component/Controls/AWindow.xaml") };
            Style = Resources["AnIm.AWindow.PrimaryStyle"] as Style;
            ConfigWindowChrome();
        }
        public AWindow(UserControl userControl) : base()
        {
            AllowsTransparency = true; // 见CSDN《WPF使自定义窗口支持拉伸》
            WindowStyle = WindowStyle.None; // 见CSDN《WPF使自定义窗口支持拉伸》
            Content = userControl;
            // Whether the window stays on top is decided per content type by DialogHelper.
            Topmost = DialogHelper.IsTopmost(userControl.GetType());
            Resources = new ResourceDictionary() { Source = new Uri("pack://application:,,,/IxtaVan.Desktop;component/Controls/AWindow.xaml") };
            Style = Resources["AnIm.AWindow.PrimaryStyle"] as Style;
            ConfigWindowChrome();
            contentElement = userControl;
        }
        /// <summary>
        /// Dispatches on runtime type; an element that is neither a Page nor a UserControl gets no
        /// content, style or chrome here.
        /// </summary>
        public AWindow(FrameworkElement frameworkElement) : base()
        {
            if (frameworkElement is Page) Init(frameworkElement as Page);
            else if (frameworkElement is UserControl) Init(frameworkElement as UserControl);
        }
        /// <summary>
        /// 用Window封装到内部框架内
        /// </summary>
        public void Init(Page page)
        {
            AllowsTransparency = true; // 见CSDN《WPF使自定义窗口支持拉伸》
            WindowStyle = WindowStyle.None; // 见CSDN《WPF使自定义窗口支持拉伸》
            contentElement = page;
            // A Page can only be hosted by a Window or a Frame, so it goes inside a new Frame,
            // while contentElement keeps the page so its type keys the saved record.
            Frame frame = new Frame();
            frame.Content = page;
            Content = frame;
            Topmost = DialogHelper.IsTopmost(page.GetType());
            Resources = new ResourceDictionary() { Source = new Uri("pack://application:,,,/IxtaVan.Desktop;component/Controls/AWindow.xaml") };
            Style = Resources["AnIm.AWindow.PrimaryStyle"] as Style;
            ConfigWindowChrome();
        }
        /// <summary>
        /// 用Window封装到内部框架内
        /// </summary>
        public void Init(UserControl userControl)
        {
            AllowsTransparency = true; // 见CSDN《WPF使自定义窗口支持拉伸》
            WindowStyle = WindowStyle.None; // 见CSDN《WPF使自定义窗口支持拉伸》
            Content = userControl;
            Topmost = DialogHelper.IsTopmost(userControl.GetType());
            Resources = new ResourceDictionary() { Source = new Uri("pack://application:,,,/IxtaVan.Desktop;component/Controls/AWindow.xaml") };
            Style = Resources["AnIm.AWindow.PrimaryStyle"] as Style;
            ConfigWindowChrome();
            contentElement = userControl;
        }
        public void SetHelpButtonVisible(Visibility visibility)
        {
            // Template parts exist only after the template is applied; before that, or when the
            // part is absent, nothing happens.
            if (GetTemplateChild("PART_HelpButton") is not Button helpButton) return;
            helpButton.Visibility = visibility;
        }
        /// <summary>
        /// Only stores the link in HelpLink; the button's visibility is left as it is.
        /// </summary>
        public void SetHelpButtonVisible(string helpLink)
        {
            HelpLink = helpLink;
        }
        /// <summary>
        /// 边框配置
        /// </summary>
        private void ConfigWindowChrome()
        {
            // 见CSDN《WPF使自定义窗口支持拉伸》
            WindowChrome.SetWindowChrome(this, new WindowChrome()
            {
                ResizeBorderThickness = new Thickness(5, 5, 5, 5),
                CaptionHeight = 10,  
            });
        }
        /// <summary>
        /// Closing is handed to WindowService.CloseDialog with false instead of calling Close here.
        /// </summary>
        protected override void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            WindowService.CloseDialog(this, false);
        }
        protected override void OnClosed(EventArgs e)
        {
            if (contentElement != null)
            {
                // The Id comes from the content type, so each kind of dialog keeps one record,
                // which every later close overwrites through Upsert.
                Access.Hardware(c =>
                {
                    var WindowCol = c.GetCollection<WindowPageInfo>();
                    // Values are truncated to int, so a width of 799.6 is stored as 799.
                    var Info = new WindowPageInfo
                    {
                        Id = DialogHelper.GetDialogId(contentElement.GetType()),
                        Width = (int)Width,
                        Height = (int)Height,
                        Left = (int)Left,
                        Top = (int)Top,
                    };
                    WindowCol.Upsert(Info);
                });
            }
            else
            {
                Access.Hardware(c =>
                {
                    var WindowCol = c.GetCollection<WindowPageInfo>();
                    var Info = new WindowPageInfo
                    {
                        Id = DialogHelper.GetDialogId(GetType()),
                        Width = (int)Width,
                        Height = (int)Height,
                        Left = (int)Left,
                        Top = (int)Top,
                    };
                    WindowCol.Upsert(Info);
                });
            }
            // The base handler runs only after the record is written.
            base.OnClosed(e);
        }
    }
}
