/*
 * Static shortcuts that build a NoticeWindow, fill in its title and text, centre it on screen and
 * show it modally, returning the dialog result. ShowDialog blocks until the window closes; the
 * result is true only when the OK button closed it, and false when it was cancelled or closed some
 * other way.
 */
using System;
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace IxtaVan.Theme.Controls
{
    /// <summary>
    /// 通知辅助类
    /// </summary>
    public class NoticeHelper
    {
        public static bool? Show(string title, string content = "")
        {
            // No handlers are attached, and the button type stays at the window's YesNo default.
            return Show(title, content, null, null);
        }

        public static bool? Show(string title, string content, Action<NoticeWindow> okHandler, Action<NoticeWindow> cancelHandler = null)
        {
            NoticeWindow noticeWindow = NoticeWindow.CreateNoticeWindow(okHandler, cancelHandler);
            noticeWindow.Title = title;
            noticeWindow.Content = content;
            noticeWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            return noticeWindow.ShowDialog();
        }

        public static bool? ShowOk(string title, string content)
        {
            return ShowOk(title, content, null);
        }

        public static bool? ShowOk(string title, string content, Action<NoticeWindow> okHandler)
        {
            NoticeWindow noticeWindow = NoticeWindow.CreateNoticeWindow(okHandler, null);
            noticeWindow.Title = title;
            noticeWindow.Content = content;
            noticeWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Overrides the YesNo default with a single OK button type.
            noticeWindow.MessageBoxButtonType = MessageBoxButton.OK;

            return noticeWindow.ShowDialog();
        }

        public static bool? WarnShow(string title, string content)
        {
            // Selects the style keyed AnIm.NoticeWindow.WarningStyle; with no handlers attached,
            // the buttons only set the result.
            NoticeWindow noticeWindow = NoticeWindow.CreateNoticeWindow("WarningStyle", null, null);
            noticeWindow.Title = title;
            noticeWindow.Content = content;
            noticeWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            noticeWindow.MessageBoxButtonType = MessageBoxButton.OKCancel;

            return noticeWindow.ShowDialog();
        }
    }
}
