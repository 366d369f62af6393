/*
 * Opens the component store and its login dialog on the UI thread, rechecks a saved login before
 * opening the store, and runs the repair/update download once the presentation app is closed.
 * OpenComponentMarkWithToken reads the stored UserInfo and sends the user to OpenLoginWindow when
 * the saved channel differs or the account service rejects the token. Otherwise it refreshes the
 * stored profile, announces the login on the event bus and opens the store. A login made in the
 * dialog reaches OpenComponentMarket through the callback given to LoginView.
 */
using IxtaVan.ComponentMarket.Views.ComponentDownload;
using IxtaVan.ComponentMarket.Events;
using IxtaVan.ComponentMarket.Views;
using IxtaVan.Core;
using IxtaVan.Core.Services;
using IxtaVan.AccountCenter.Views;
using IxtaVan.Storage;
using IxtaVan.Storage.Models;
using IxtaVan.Theme.Controls;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using IxtaVan.ComponentMarket.ViewModels;
using Dorlatra.CyteLor.Vo.User;
using Dorlatra.CyteLor.API;
using ServiceLocator;

namespace IxtaVan.ComponentMarket.Helpers
{
    public class WindowHelper
    {
        private static async void OpenComponentMarket()
        {
            // Dispatcher.Invoke runs the view creation on the UI thread, so this can be called
            // from any thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var windowService = IocHelper.GetWindowService();
                var comView = new ShellView();
                windowService.CreateDialog(comView, true);
            });
        }

        public static async void OpenLoginWindow()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var windowService = IocHelper.GetWindowService();
                // The store opens only when the login view invokes this callback.
                var comView = new LoginView(() =>
                {
                    OpenComponentMarket();
                });
                windowService.CreateDialog(comView, true);
            });
        }

        public static async void OpenComponentMarkWithToken()
        {
            try
            {
                IocHelper.GetWindowService();
                var storageService = IocHelper.GetStorageService();
                var componentEnv = IocHelper.GetComponentEnvService();
                var userInfo = storageService.Get<UserInfo>();
                var savedToken = userInfo.Token;
                var currentChannel = componentEnv.GetCurrentChannel();
                // The comparison ignores case. A saved "beta" against a current "BETA" goes on to
                // the service check, while "beta" against "stable" shows the login dialog without
                // calling the service.
                if (!string.Equals(userInfo.LastLoginChannel, currentChannel, StringComparison.OrdinalIgnoreCase))
                {
                    OpenLoginWindow();
                    return;
                }
                var res = await Dorlatra.CyteLor.API.API.GetUserInfo(
                    new Dorlatra.CyteLor.Vo.User.GetUserInfoRequestVo(savedToken));
                // Storage is updated before the event is sent and the store opens, so anything
                // that reads storage afterwards sees the new name, UID and avatar.
                if (res.Success)
                {
                    userInfo.Name = res.UserName;
                    userInfo.UID = res.UID;
                    userInfo.ImageUrl = res.Avatar;
                    storageService.Upsert<UserInfo>(userInfo);
                    IocHelper.GetEventBus().Send<string>("Login", "xmlribbon");
                    OpenComponentMarket();
                }
                else
                {
                    //重新打开登录窗口
                    OpenLoginWindow();
                }
            }
            catch (System.Exception e)
            {
                // An exception from storage, the channel lookup or the service call is only
                // logged, and no window opens.
                Logger.Error(e.ToString());
            }
        }

        public static bool IsPowerPointInProcesses()
        {
            // Returns true when at least one process named powerpnt is running.
            var processes = Process.GetProcessesByName("powerpnt");
            if (processes == null)
            {
                return false;
            }
            return processes.Any();
        }

        public static async void OpenComponentsUpdateFixer()
        {
            if (IsPowerPointInProcesses())
            {
                // Both prompts must return true. Declining either one returns without killing
                // anything or showing the download window.
                if (NoticeHelper.ShowOk("提示", "请先关闭PPT，然后再次点击“修复与更新”") == true && NoticeHelper.WarnShow("提示", "是否强制关闭PPT？") == true)
                {
                    KillPowerpnt();
                    // Kill does not wait for the process to exit, so the one-second pause gives
                    // the processes time to end before the download starts.
                    Thread.Sleep(1000);
                }
                else
                {
                    return;
                }
            }

            // LoadComponents runs before the window is built, so the window gets a filled view
            // model. ShowDialog blocks until the window closes, and only then is DataContext
            // cleared.
            var cvm = new ComponentDownload.ComponentDownloadViewModel();
            cvm.LoadComponents();
            var eddw = new ComponentDownloadWindow(cvm);
            eddw.ShowDialog();
            eddw.DataContext = null;
        }

        /// <summary>
        /// Ends every powerpnt process and every IxtaVan.Desktop process at once, so unsaved work
        /// in them is lost.
        /// </summary>
        private static void KillPowerpnt()
        {
            var processes = Process.GetProcessesByName("powerpnt");
            if (processes.Any())
            {
                foreach (var item in processes)
                {
                    item.Kill();
                }
            }

            var processes1 = Process.GetProcessesByName("IxtaVan.Desktop");
            if (processes1.Any())
            {
                foreach (var item in processes1)
                {
                    item.Kill();
                }
            }
        }
    }
}
