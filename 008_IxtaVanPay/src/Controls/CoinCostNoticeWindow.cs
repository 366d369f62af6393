/*
 * Shows a modal prompt with the number of coins about to be spent. The constructor loads the
 * window style from a XAML resource dictionary in the module and catches Click from any button
 * inside the window. Buttons are told apart by their Tag: "ok" closes with a true result and
 * "cancel" with a false one. WindowHelper sets CoinCount, shows the window with ShowDialog and
 * reads the result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxtaVan.Pay.Controls
{
    /// <summary>
    /// 金币消费提示窗口
    /// </summary>
    class CoinCostNoticeWindow : Window
    {
        /// <summary>
        /// Defaults to zero when CoinCount is never set.
        /// </summary>
        public static readonly DependencyProperty CoinCountProperty =
            DependencyProperty.Register(nameof(CoinCount), typeof(decimal), typeof(CoinCostNoticeWindow), new PropertyMetadata(decimal.Zero));

        /// <summary>
        /// 消耗金币数量
        /// </summary>
        public decimal CoinCount
        {
            get { return (decimal)GetValue(CoinCountProperty); }
            set { SetValue(CoinCountProperty, value); }
        }


        public CoinCostNoticeWindow()
        {
            var uri = new Uri("pack://application:,,,/IxtaVan.Pay;component/Themes/CoinCostWindow.xaml");
            // A new ResourceDictionary loads the XAML file on each construction. If the key is
            // missing or is not a Style, the cast gives null and the window keeps its default
            // look.
            var coinCostNoticeWindowPrimaryStyle = new ResourceDictionary() { Source = uri }["AnIm.CoinCostNoticeWindow.PrimaryStyle"] as Style;

            this.Style = coinCostNoticeWindowPrimaryStyle;

            // Click bubbles up from buttons in the template, so one handler on the window serves
            // all of them.
            this.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnButtonClick));

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        public void OnButtonClick(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is ButtonBase button)
            {
                var tag = button.Tag as string;
                // A button with any other tag, or with none, is ignored and leaves the window
                // open.
                switch (tag)
                {
                    case "cancel":
                        // Setting DialogResult is valid only on a window shown with ShowDialog,
                        // which is how WindowHelper opens it.
                        DialogResult = false;
                        Close();
                        break;
                    case "ok":
                        DialogResult = true;
                        Close();
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
