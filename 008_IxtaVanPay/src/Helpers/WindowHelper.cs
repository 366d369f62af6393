/*
 * Offers the entry points that open the pay window and the coin spend dialogs. All window work
 * runs through Application.Current.Dispatcher.Invoke, which is synchronous, so the methods can be
 * called from any thread and can read a dialog's result after Invoke returns.
 * OpenCoinCostNoticeWindowEntry compares the cost with the balance and then shows either the spend
 * confirmation or the low balance warning.
 */
using IxtaVan.Pay.Enums;
using IxtaVan.Pay.Views;
using System.Windows;
using IxtaVan.Pay.Controls;
using Dorlatra.CyteLor.Dto.VIP;
using ServiceLocation;

namespace IxtaVan.Pay.Helpers
{
    public static class WindowHelper
    {
        public static void OpenProPayWindow()
        {
            // Uses id 0 when no plan id is given.
            OpenProPayWindow(0);
        }

        public static void OpenProPayWindow(long id)
        {
            // The single-id overload always opens the ProPay view.
            OpenProPayWindow(PayViewEnum.ProPay, id);
        }

        public static void OpenProPayWindow(PayViewEnum payViewType, long id)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var windowservice = IocHelper.GetWindowService();
                var payWindow = new ShellView(payViewType, id);
                windowservice.CreateDialog(payWindow, false, null);
            });
        }

        /// <summary>
        /// 打开金币消费通知窗口入口
        /// </summary>
        /// <param name="coinCount">消费数量</param>
        /// <param name="currentUserAccountCoinCount">当前用户账号的金币账户余额</param>
        public static bool OpenCoinCostNoticeWindowEntry(decimal coinCount, decimal currentUserAccountCoinCount)
        {
            // Only a strictly larger cost counts as too little balance. A cost of 50 with a
            // balance of 50 goes to the confirmation, while a cost of 60 with a balance of 50
            // shows the warning.
            if (coinCount > currentUserAccountCoinCount)
            {
                //余额不足 打开金币不足的通知窗口
                var result = CoinCostInsuffientWindow(coinCount, currentUserAccountCoinCount);
                // Only a false result from the warning opens the CoinPay view with id 1.
                if (result == false)
                {
                    //打开充值页面
                    OpenProPayWindow(PayViewEnum.CoinPay, 1);
                }
                // The low balance path returns false whatever the user chose, so the caller never
                // spends coins on it.
                return false;
            }
            else
            {
                // Returns true only when the user pressed the confirm button.
                return CoinCostNoticeWindow(coinCount);
            }
        }

        /// <summary>
        /// 提示消费金币数量的信息
        /// </summary>
        static bool CoinCostNoticeWindow(decimal coinCount)
        {
            bool dialogResult = false;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var window = new Controls.CoinCostNoticeWindow();
                window.CoinCount = coinCount;
                // Comparing with true turns a null result, from a window closed without a button,
                // into false.
                dialogResult = window.ShowDialog() == true;
            });
            return dialogResult;
        }

        /// <summary>
        /// 展示金币不足窗口
        /// </summary>
        static bool CoinCostInsuffientWindow(decimal coinCostCount, decimal currentUserAccountCoinCount)
        {
            bool dialogResult = false;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var window = new Controls.CoinCostInsuffientWindow();
                window.CoinCostCount = coinCostCount;
                window.CurrentUserAccountCoinCount = currentUserAccountCoinCount;
                dialogResult = window.ShowDialog() == true;
            });
            return dialogResult;
        }
    }
}
