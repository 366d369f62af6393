/*
 * Implements IWindowService by forwarding each call unchanged to the static
 * IxtaVan.Desktop.Service.WindowService, so all window behaviour lives there.
 */
using IxtaVan.Core.Model;
using IxtaVan.Core.Services;
using IxtaVan.Desktop.Models;
using System;
using System.Windows;
using WindowService = IxtaVan.Desktop.Service.WindowService;

namespace IxtaVan.Desktop.Services
{
    public class WindowServiceWarp : IWindowService
    {
        /// <summary>
        /// isDialog and titleName pass straight through, and the nullable result is whatever
        /// WindowService.CreateDialog returns.
        /// </summary>
        public bool? CreateDialog(FrameworkElement frameworkElement, bool isDialog = true, string? titleName = null)
        {
            return WindowService.CreateDialog(frameworkElement, isDialog, titleName);
        }

        public void CreatePage(FrameworkElement frameworkElement)
        {
            WindowService.CreatePage(frameworkElement);
        }

        public bool IsPaneExist(Type frameworkElementType, PresURL presUrl)
        {
            throw new NotImplementedException("WindowServiceWarp.IsPaneExist: 未实现");
        }

        public void RemovePane(Type frameworkElementType, PresURL presUrl)
        {
            throw new NotImplementedException("WindowServiceWarp.RemovePane: 未实现");
        }

        public void CreatePane(FrameworkElement frameworkElement)
        {
            // Panes are opened through the same WindowService.CreatePage call as pages, so here a
            // pane and a page behave the same.
            WindowService.CreatePage(frameworkElement);
        }

        public void CloseDialog(FrameworkElement frameworkElement, bool result)
        {
            WindowService.CloseDialog(frameworkElement, result);
        }

        public void CreatePageInWindow(Window win)
        {
            WindowService.CreatePageInWindow(win);
        }

        public void CreatePageInWindow(System.Windows.Controls.Page page)
        {
            WindowService.CreatePageInWindow(page);
        }

        public Window GetCurrentWindow(FrameworkElement element)
        {
            // The current window is whatever WindowService.GetOwnerWindow reports as the element's
            // owner.
            return WindowService.GetOwnerWindow(element);
        }
    }
}
