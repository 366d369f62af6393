/*
 * A modal notice window whose look comes from a named style in the theme's NoticeWindow resource
 * dictionary, and whose buttons are recognised by their Tag rather than by name. Both constructors
 * load that dictionary, apply the style and listen for any bubbling button Click inside the
 * window. The factory methods are the only way to set the optional OK and Cancel callbacks, which
 * run before the window closes so they can still read it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxtaVan.Theme.Controls
{
    /// <summary>
    /// 对话窗口
    /// </summary>
    public class NoticeWindow : Window
    {
        public static readonly DependencyProperty MessageBoxButtonTypeProperty =
            DependencyProperty.Register("MessageBoxButtonType", typeof(MessageBoxButton), typeof(NoticeWindow), new PropertyMetadata(MessageBoxButton.YesNo));
        public MessageBoxButton MessageBoxButtonType
        {
            get { return ((MessageBoxButton)GetValue(MessageBoxButtonTypeProperty)); }
            set { SetValue(MessageBoxButtonTypeProperty, value); }
        }

        public static readonly DependencyProperty NoButtonContentProperty =
            DependencyProperty.Register("NoButtonContent", typeof(string), typeof(NoticeWindow), new PropertyMetadata("取消"));
        public string NoButtonContent
        {
            get { return (string)GetValue(NoButtonContentProperty); }
            set { SetValue(NoButtonContentProperty, value); }
        }

        public static readonly DependencyProperty OKButtonContentProperty =
            DependencyProperty.Register("OKButtonContent", typeof(string), typeof(NoticeWindow), new PropertyMetadata("确定"));
        public string OKButtonContent
        {
            get { return (string)GetValue(OKButtonContentProperty); }
            set { SetValue(OKButtonContentProperty, value); }
        }

        public NoticeWindow()
        {
            // The dictionary is loaded anew for every window.
            Uri uri = new Uri("pack://application:,,,/IxtaVan.Theme;component/UI/NoticeWindow.xaml");
            ResourceDictionary resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = uri;

            // If the key is missing, the cast yields null and the window gets no style from here.
            Style style = resourceDictionary["AnIm.NoticeWindow.PrimaryStyle"] as Style;

            this.Style = style;

            this.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnClick));
        }

        public NoticeWindow(string styleName)
        {
            Uri uri = new Uri("pack://application:,,,/IxtaVan.Theme;component/UI/NoticeWindow.xaml");
            ResourceDictionary resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = uri;

            // The key is the prefix plus the given name, so WarningStyle becomes
            // AnIm.NoticeWindow.WarningStyle.
            Style style = resourceDictionary["AnIm.NoticeWindow." + styleName] as Style;

            this.Style = style;

            this.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnClick));
        }

        private Action<NoticeWindow> _ok;
        private Action<NoticeWindow> _cancel;
        /// <summary>
        /// Reached by every ButtonBase click that bubbles up, so only buttons tagged exactly ok or
        /// cancel (case-sensitive) act, and others pass through untouched.
        /// </summary>
        public void OnClick(object sender, RoutedEventArgs args)
        {
            ButtonBase button = (args.OriginalSource as ButtonBase);
            if (button != null)
            {
                string tag = (button.Tag as string);
                if ("cancel".Equals(tag))
                {
                    // Cancel leaves DialogResult unset, so ShowDialog returns false.
                    _cancel?.Invoke(this);
                    this.Close();
                }

                if ("ok".Equals(tag))
                {
                    _ok?.Invoke(this);
                    // Setting DialogResult only works on a window opened with ShowDialog; on a
                    // window opened with Show it throws.
                    this.DialogResult = true;
                    this.Close();
                }
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Either handler may be null; the click paths skip a missing one.
        /// </summary>
        public static NoticeWindow CreateNoticeWindow(Action<NoticeWindow> okHandler, Action<NoticeWindow> cancelHandler)
        {
            return new NoticeWindow()
            {
                _ok = okHandler,
                _cancel = cancelHandler,
            };
        }

        public static NoticeWindow CreateNoticeWindow(string styleName, Action<NoticeWindow> okHandler, Action<NoticeWindow> cancelHandler)
        {
            return new NoticeWindow(styleName)
            {
                _ok = okHandler,
                _cancel = cancelHandler,
            };
        }
    }
}
