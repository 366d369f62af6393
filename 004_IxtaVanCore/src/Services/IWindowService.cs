/*
 * Window contract for WPF content: it shows an element as a dialog, pane or page, closes a dialog
 * with a result, hosts pages in windows, and finds an element's window. Panes are identified by
 * element type plus a PresURL.
 */
using IxtaVan.Core.Model;
using System;
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.Core.Services;

public interface IWindowService
{
    bool? CreateDialog(FrameworkElement frameworkElement, bool isDialog = true, string? titleName = null);

    void CreatePane(FrameworkElement frameworkElement);

    void CreatePage(FrameworkElement frameworkElement);

    bool IsPaneExist(Type frameworkElementType, PresURL presUrl);

    void RemovePane(Type frameworkElementType, PresURL presUrl);

    void CloseDialog(FrameworkElement frameworkElement, bool result);

    void CreatePageInWindow(Window win);

    void CreatePageInWindow(Page page);

    Window? GetCurrentWindow(FrameworkElement element);
}
