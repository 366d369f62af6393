/*
 * Shows a toast in the bottom-right corner of the monitor under the mouse, then closes it after
 * 1.5 seconds.
 */
using System;
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.Win32API;
using IxtaVan.Core;
using System.Threading.Tasks;
using System.Windows;
using MonitorLayout;
using MonitorSupport;

namespace IxtaVan.Desktop.Notification
{
    public class NotifyToastManager
    {
        public bool NoticeDialog(NotifyLevelEnum level, string title, string content)
        {
            return true;
        }

        public async void Notice(NotifyLevelEnum level, string title, string content)
        {
            var idx = ScreenHelper.GetScreenAtPoint(Win32Mouse.GetMousePoint());
            // The screen index is zero-based and monitor ids are 1-based, matching the lookup in
            // CreateUniScreenFromDB. With no stored info, the toast is logged as an error and not
            // shown.
            var monitor = MonitorLocator.GetMonitor(idx + 1);
            if (monitor == null)
            {
                Logger.Error("NotifyToastManager.Notice: not find monitor info");
                return;
            }
            var toastDataContext = new NotifyToastDataContext();
            toastDataContext.Title = title;
            toastDataContext.NotifyLevel = level;
            toastDataContext.Content = content;
            var toast = new NotifyToast(toastDataContext);
            var screen = MonitorExtensionMethods.ToSingleScreen(monitor);
            // Positions use DPI-scaled screen coordinates. For example, DPILeft 0, DPIWidth 1920
            // and a toast Width of 360 give Left 1560, so the right edges line up.
            toast.Left = screen.DPILeft + screen.DPIWidth - toast.Width;
            toast.Top = screen.DPITop + screen.DPIHeight - toast.Height;
            toast.Show();
            toast.ShowFocus();

            //显示通知1.5秒
            await Task.Delay(TimeSpan.FromSeconds(1.5));
            // Closing goes through the application dispatcher so the window is closed on the UI
            // thread.
            Application.Current.Dispatcher.Invoke(toast.Close);
        }
    }
}
