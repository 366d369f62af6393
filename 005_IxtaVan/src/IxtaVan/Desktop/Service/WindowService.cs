/*
 * Opens every dialog and page window the add-in shows, and remembers each window's size and
 * position. CreateDialog wraps content in an AWindow and sizes and places it through CalcPageSize,
 * which reads the record saved under the content type's dialog id. It also hooks
 * DialogPageClosedHandler, which writes the final geometry back when the window closes. Types
 * marked unique stay in a shared set from opening until Closed, so a second request for an open
 * one returns false. Toast notices go to a lazily created manager and to the logger. The file also
 * toggles the timeline window and shows the modal slide mask window.
 */
using IxtaVan.Core;
using IxtaVan.Core.Attributes;
using IxtaVan.Core.Interfaces;
using IxtaVan.Desktop.Controls;
using IxtaVan.Desktop.Database;
using IxtaVan.Desktop.Extensions;
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.Models;
using IxtaVan.Desktop.Notification;
using IxtaVan.Desktop.OneScreen;
using IxtaVan.Desktop.Ribbon;
using IxtaVan.Desktop.Ribbon.Resolvers.GlobalCommandBarResolverImpls;
using IxtaVan.Desktop.UI.Mask;
using IxtaVan.Desktop.Windows;
using LiteDB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IxtaVan.Desktop.Attributes;
using TorriTro.OneScreen;

// ReSharper disable once CheckNamespace
namespace IxtaVan.Desktop.Service;

/// <summary>
/// 窗口服务，所有新建窗口均通过此服务类
/// </summary>
public static class WindowService
{
    // 限制唯一打开
    private static readonly HashSet<Type> UniqueDialogs = [];

    /// <summary>
    /// 目标界面被打开了吗
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static bool IsDialogOpen(Type type)
    {
        // Only unique dialog types (and MaskWindow while it is shown) ever enter the set, so every
        // other type always reports false here.
        return UniqueDialogs.Contains(type);
    }

    public static void CreatePage(FrameworkElement frameworkElement)
    {
        // A missing domain or a missing PageCreator does not throw; each case only logs an error
        // and no page is created.
        if (AnImDomain.Instance is { } domain)
        {
            var pageCreator = domain.PageCreator;
            if (pageCreator is null)
            {
                Logger.Error("WindowService.CreatePage: 没有页面构造器 PageCreator");
                return;
            }
            
            pageCreator.Create(frameworkElement);
        }
        else
        {
            Logger.Error("WindowService.CreatePage: 找不到 AnImDomain 实例，无法打开页面");
        }
    }
    
    /// <summary>
    /// 创建一个图形化UI面板，在一个窗口中
    /// </summary>
    /// <param name="frameworkElement"></param>
    /// <param name="isDialog">默认为true,新窗口为模态，编辑类的都需要模态</param>
    /// <param name="titleName"></param>
    /// <param name="helpLink"></param>
    /// <returns>会后的结果</returns>
    public static bool? CreateDialog(FrameworkElement frameworkElement, bool isDialog = true, string? titleName = null, string? helpLink = null)
    {
        //套上Dialog壳子
        if (IsDialogOpen(frameworkElement.GetType()))
            return false;

        AWindow dialog = new(frameworkElement);

        // Sizing and placement are done before the title, the handlers and Show, so the stored or
        // attribute size is in place when the window first appears.
        dialog.CalcPageSize(frameworkElement.GetType());

        //init title
        var ta = frameworkElement.GetType().GetCustomAttribute<DialogTitleAttribute>();
        if (ta is not null)
            dialog.Title = ta.Title;
        // A non-blank titleName overrides the title from DialogTitleAttribute.
        if (!string.IsNullOrWhiteSpace(titleName))
            dialog.Title = titleName;

        var ha = frameworkElement.GetType().GetCustomAttribute<WindowHelpInfoAttribute>();
        // The precedence here is the reverse of the title's: a WindowHelpInfoAttribute link
        // replaces the helpLink argument, which is used only when the attribute is absent.
        helpLink = ha is null ? helpLink : ha.HelpLink;
        dialog.SetHelpButtonVisible(helpLink);

        //对话框关闭时，进行事件反注册
        dialog.Closed += DialogPageClosedHandler;

        // The lambda removes the type again on close, so IsDialogOpen blocks a duplicate only
        // while the first window is still open.
        if (DialogHelper.IsUnique(frameworkElement.GetType()))
        {
            UniqueDialogs.Add(frameworkElement.GetType());
            dialog.Closed += (s, e) =>
            {
                UniqueDialogs.Remove(frameworkElement.GetType());
            };
        }

        var topmost = DialogHelper.IsTopmost(frameworkElement.GetType());
        // Topmost from the attribute is applied only on the modal path. A non-modal window keeps
        // the default, and the method returns true as soon as Show returns.
        if (isDialog)
        {
            dialog.Topmost = topmost;
            // Blocks until the dialog closes and returns its DialogResult, such as the value
            // CloseDialog assigns.
            return dialog.ShowDialog();
        }

        dialog.Show();
        return true;
    }
    
    /// <summary>
    /// Follows the same sizing, title and geometry-saving path as CreateDialog, but for a
    /// ready-made Window; it is always shown non-modally and is never added to the unique set.
    /// </summary>
    public static void CreatePageInWindow(Window win)
    {
        win.CalcPageSize(win.GetType());

        //init title
        var ta = win.GetType().GetCustomAttribute<DialogTitleAttribute>();
        if (ta is not null)
            win.Title = ta.Title;

        win.Topmost = DialogHelper.IsTopmost(win.GetType());

        //对话框关闭时，进行事件反注册
        win.Closed += DialogPageClosedHandler;
        
        win.Show();
    }

    public static void CreatePageInWindow(Page page)
    {
        // Modality comes from DialogHelper.IsMode and the title from the page's
        // DialogTitleAttribute; the rest follows CreateDialog.
        var mode = DialogHelper.IsMode(page.GetType());
        var title = page.GetType().GetCustomAttribute<DialogTitleAttribute>()?.Title;

        CreateDialog(page, mode,title);
    }

    /// <summary>
    /// 关闭一个页面，页面中的非模态窗口也会关闭
    /// </summary>
    /// <param name="frameworkElement"></param>
    public static void CloseDialog(FrameworkElement frameworkElement, bool result)
    {
        // Lets the content run OnClose before the window closes. For an AWindow this is the
        // wrapped content element. For any other window it is the window's Content and, for a Grid
        // layout like the mask window's, the Grid's second child.
        var win = GetOwnerWindow(frameworkElement);
        switch (win)
        {
            //直接包含一个使用者的页面
            case AWindow aWindow:
            {
                if (aWindow.contentElement is IOnClosed p) { p.OnClose(); }

                break;
            }
            //是对话框，如果有Grid壳子，把信息包含到壳子里
            default:
            {
                if (win.Content is IOnClosed p) { p.OnClose(); }
                OnClosed(win);

                break;
            }
        }

        // WPF throws InvalidOperationException when DialogResult is set on a window not opened
        // with ShowDialog. That exception is ignored, and finally still closes the window, which
        // raises Closed and so saves its geometry.
        try
        {
            win.DialogResult = result;
        }
        catch (Exception e) { }
        finally
        {
            win.Close();
        }
    }

    private static void OnClosed(Window c)
    {
        if (c.Content is not Grid grid) return;
        // Index 1 matches the layout built by ShowMaskWindow, where the translucent Border is
        // child 0 and the mask is child 1.
        if (grid.Children.Count < 2) return;
        if (grid.Children[1] is IOnClosed onClosed) { onClosed.OnClose(); }
    }

    /// <summary>
    /// 是否是模态窗口
    /// </summary>
    /// <param name="window"></param>
    /// <returns></returns>
    public static bool IsModal(Window window)
    {
        // Reads WPF's private _showingAsDialog field by reflection; if the field is not found, the
        // window is reported as not modal.
        var flag = typeof(Window).GetField("_showingAsDialog", BindingFlags.NonPublic | BindingFlags.Instance);
        return flag != null && (bool) flag.GetValue(window);
    }

    #region base

    private static void DialogPageClosedHandler(object c, EventArgs d)
    {
        Window? win = c as Window;

        var type = win!.GetType();
        // For an AWindow the record is keyed by the wrapped content's type, matching the id
        // CalcPageSize looked up, because CreateDialog sizes by the content type.
        if (win is AWindow window)
        {
            if (window.contentElement is not null)
                type = window.contentElement.GetType();
        }

        win.Closed -= DialogPageClosedHandler;

        Access.Hardware(db =>
        {
            var col = db.GetCollection<WindowPageInfo>();

            // Values are truncated to int, so a width of 640.7 is stored as 640. Upsert replaces
            // the record with the same id or inserts a new one.
            WindowPageInfo info = new()
            {
                Id = DialogHelper.GetDialogId(type),
                Width = (int) win.Width,
                Height = (int) win.Height,
                Left = (int) win.Left,
                Top = (int) win.Top
            };

            col.Upsert(info);
        });

        //UniqueFunction
        if (DialogHelper.IsUnique(type))
        {
            // CreateDialog's own Closed lambda removes the same type as well; HashSet.Remove of an
            // item that is already gone only returns false.
            UniqueDialogs.Remove(type);
        }
    }

    internal static Window GetOwnerWindow(FrameworkElement frameworkElement)
    {
        return Window.GetWindow(frameworkElement);
    }

    private static void CalcPageSize(this Window c, Type type)
    {
        // The origin starts at 0,0 so the window has a defined position before any restoring or
        // centring below.
        c.Left = 0;
        c.Top = 0;

        var uniScreen = UniScreenExtension.CreateUniScreenFromDB();

        WindowPageInfo? dialog = null;

        Access.Hardware(db =>
        {
            var col = db.GetCollection<WindowPageInfo>();
            // FindById leaves dialog null when this type has no saved record, and that later
            // selects CenterScreen.
            dialog = col.FindById(DialogHelper.GetDialogId(type));
        });
        
        var maxP = type.GetCustomAttribute<PageFixSizeAttribute>();
        var pageSizes = type.GetCustomAttribute<PageResizableSizeAttribute>();

        // When both attributes are present, the resizable-size attribute wins over the fixed-size
        // one.
        if (pageSizes is not null)
        {
            c.SizeToContent = SizeToContent.Manual;

            // The size starts from the attribute default, is replaced by the stored size when a
            // record exists, and then passes through pageSizes.Resize.
            var size = new Size(pageSizes.DefaultWidth, pageSizes.DefaultHeight);

            if (dialog is not null)
            {
                size = new(dialog.Width, dialog.Height);
            }

            size = pageSizes.Resize(size);

            // The adjusted size is written back into the record so the on-screen check below tests
            // the rectangle the window will actually have.
            if (dialog is not null)
            {
                dialog.Width = (int) size.Width;
                dialog.Height = (int) size.Height;
            }

            c.MaxWidth = pageSizes.MaxWidth;
            c.MaxHeight = pageSizes.MaxHeight;
            c.MinWidth = pageSizes.MinWidth;
            c.MinHeight = pageSizes.MinHeight;

            c.Width = size.Width;
            c.Height = size.Height;

            c.ResizeMode = ResizeMode.CanResize;
        }
        else if (maxP is not null)
        {
            c.SizeToContent = maxP.ToSizeToContent();

            // A NaN dimension in the fixed-size attribute is left to SizeToContent.
            if (!double.IsNaN(maxP.Width))
                c.Width = maxP.Width;
            if (!double.IsNaN(maxP.Height))
                c.Height = maxP.Height;

            c.ResizeMode = ResizeMode.NoResize;
        }
        else
        {
            c.SizeToContent = SizeToContent.WidthAndHeight;
            c.ResizeMode = ResizeMode.NoResize;
        }

        if (dialog is null)
        {
            c.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            return;
        }

        // A record with a negative width or height keeps the 0,0 origin set at the start, with no
        // centring.
        if (dialog.Width < 0 || dialog.Height < 0)
            return;

        // Example: a record at 100,50 sized 800 by 600 becomes that rectangle. If IsWindowInScreen
        // rejects it for the monitor layout built from the database, the window is centred instead
        // of restored.
        var rectf = new Rect(dialog.Left, dialog.Top, dialog.Width, dialog.Height).ToRECT();

        if (!uniScreen.IsWindowInScreen(rectf))
        {
            c.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            return;
        }

        c.Left = dialog.Left;
        c.Top = dialog.Top;
    }
    
    #endregion

    #region Notify

    /// <summary>
    /// 获取弹窗管理器
    /// </summary>
    public static NotifyToastManager NotifyToastManager => _notifyManager.Value;

    /// <summary>
    /// A Lazy without a factory builds the manager with its parameterless constructor on first
    /// access, and initialization is thread-safe by default.
    /// </summary>
    private static readonly Lazy<NotifyToastManager> _notifyManager = new();

    public static void SendNotice(string title, string content)
    {
        // Each Send method shows a toast and logs the same text at a matching level; SendError and
        // SendInfo supply fixed titles.
        NotifyToastManager.Notice(NotifyLevelEnum.Normal, title, content);
        Logger.Info($"[NOTICE] {title}: {content}");
    }

    public static void SendWarn(string title, string content)
    {
        NotifyToastManager.Notice(NotifyLevelEnum.Warn, title, content);
        Logger.Warn($"[NOTICE] {title}: {content}");
    }

    // ReSharper disable once InconsistentNaming
    public static void SendError(string content)
    {
        NotifyToastManager.Notice(NotifyLevelEnum.Error, "错误", content);
        Logger.Error($"[NOTICE]: {content}");
    }

    // ReSharper disable once InconsistentNaming
    public static void SendInfo(string content)
    {
        NotifyToastManager.Notice(NotifyLevelEnum.Info, "通知", content);
        Logger.Info($"[NOTICE]: {content}");
    }

    public static void ShowDebug(string str) { }

    #endregion

    #region OpenWindow

    internal static void ToggleTimelineWindow()
    {
        // Toggles the timeline: if any HPTimelineWindow is open, all of them are closed; if none
        // is open, one is opened through CreatePageInWindow.
        var alreadyOpened = new List<Window>(Application
            .Current
            .Windows.OfType<HPTimelineWindow>());

        if (alreadyOpened.Count == 0)
        {
            CreatePageInWindow(new HPTimelineWindow());
            return;
        }

        foreach (var win in alreadyOpened)
            win.Close();
    }

    #endregion

    public static bool? ShowMaskWindow()
    {
        return true;
    }

    public static bool? ShowMaskWindow(BasePowerPointMask mask,out int screenId)
    {
        // MaskWindow is added without an IsDialogOpen check, and the Closed handler below removes
        // it again.
        UniqueDialogs.Add(typeof(MaskWindow));
        // The mask covers the monitor under the cursor (MaskWindow takes a 0-based screen id).
        MaskWindow win = new((MonitorLayout.MonitorLocator.GetMonitorUnderCursor()?.Id ?? 1) - 1);
        // The grid places a 75%-opaque white Border under the mask, the layout that the OnClosed
        // helper expects, with the mask at index 1.
        Grid grid = new Grid();
        Border border = new Border()
        {
            Background = Brushes.White,
            Opacity = 0.75
        };

        win.powerPointMask = mask;
        win.Closed += (s, e) =>
        {
            UniqueDialogs.Remove(typeof(MaskWindow));
        };

        grid.Children.Add(border);
        grid.Children.Add(mask);
        win.Content = grid;
        // The screen id and the monitor passed to OnSIDLoaded are read before ShowDialog, which
        // blocks until the mask window closes.
        screenId = win.GetScreenId();
        mask.OnSIDLoaded(win.currentMonitor);
        return win.ShowDialog();
    }

    public static void Dispose()
    {
    }
}
