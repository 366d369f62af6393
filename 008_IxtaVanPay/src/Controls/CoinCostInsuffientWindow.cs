/*
 * Warns that the coin balance is lower than the cost of an action and shows both numbers. It is
 * built like the spend prompt: the constructor loads its style from the same XAML resource file
 * and catches Click from every button in the window. The buttons tagged "ok" and "cancel" close it
 * with a true or false result. WindowHelper sets both values before ShowDialog and reads the
 * result afterwards, and a false result makes it open the coin top-up view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxtaVan.Pay.Controls
{
    /// <summary>
    /// 金币不足窗口
    /// </summary>
    class CoinCostInsuffientWindow : Window
    {
        /// <summary>
        /// The cost the user tried to spend; zero when never set.
        /// </summary>
        public static readonly DependencyProperty CoinCostCountProperty =
            DependencyProperty.Register(nameof(CoinCostCount), typeof(decimal), typeof(CoinCostInsuffientWindow), new PropertyMetadata(decimal.Zero));

        /// <summary>
        /// The user's current coin balance; zero when never set.
        /// </summary>
        public static readonly DependencyProperty CurrentUserAccountCoinCountProperty =
            DependencyProperty.Register(nameof(CurrentUserAccountCoinCount), typeof(decimal), typeof(CoinCostInsuffientWindow), new PropertyMetadata(decimal.Zero));

        /// <summary>
        /// 消耗金币数量
        /// </summary>
        public decimal CoinCostCount
        {
            get { return (decimal)GetValue(CoinCostCountProperty); }
            set { SetValue(CoinCostCountProperty, value); }
        }

        /// <summary>
        /// 用户资金账户余额（金币数量）
        /// </summary>
        public decimal CurrentUserAccountCoinCount
        {
            get { return (decimal)GetValue(CurrentUserAccountCoinCountProperty); }
            set { SetValue(CurrentUserAccountCoinCountProperty, value); }
        }


        public CoinCostInsuffientWindow()
        {
            var uri = new Uri("pack://application:,,,/IxtaVan.Pay;component/Themes/CoinCostWindow.xaml");
            // The same file as the spend prompt, but with a different style key. A missing key
            // gives a null style.
            var coinCostInsuffientWindowPrimaryStyle = new ResourceDictionary() { Source = uri }["AnIm.CoinCostInsuffientWindow.PrimaryStyle"] as Style;

            this.Style = coinCostInsuffientWindowPrimaryStyle;

            // One handler on the window catches Click bubbling from any button in the template.
            this.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnButtonClick));

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

        }

        public void OnButtonClick(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is ButtonBase button)
            {
                var tag = button.Tag as string;
                // Tags other than "ok" and "cancel" do nothing and leave the window open.
                switch (tag)
                {
                    // Either tag sets a result and ends the modal loop, and WindowHelper decides
                    // what each result leads to.
                    case "cancel":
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
