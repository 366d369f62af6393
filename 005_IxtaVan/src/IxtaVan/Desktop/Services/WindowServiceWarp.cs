/*
 * Implements IWindowService by forwarding dialog, page and window calls to the static
 * WindowService, while pane lookup and removal go to the page creator on AnImDomain.Instance.
 */
using IxtaVan.Core.Model;
using IxtaVan.Core.Services;
using IxtaVan.Desktop.Service;
using System;
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.Desktop.Services
{
	/// <summary>
	/// 包装 WindowService 的窗口类方法
	/// </summary>
	public class WindowServiceWarp : IWindowService
	{
		public bool? CreateDialog(FrameworkElement frameworkElement, bool isDialog = true, string titleName = null)
		{
			// The fourth argument to WindowService.CreateDialog is always passed as null.
			return WindowService.CreateDialog(frameworkElement, isDialog, titleName, null);
		}

		public void CreatePage(FrameworkElement frameworkElement)
		{
			WindowService.CreatePage(frameworkElement);
		}

		/// <summary>
		/// A pane is looked up by element type together with the presentation URL; RemovePane uses
		/// the same pair.
		/// </summary>
		public bool IsPaneExist(Type frameworkElementType, PresURL presUrl)
		{
			return AnImDomain.Instance.PageCreator.IsExist(frameworkElementType, presUrl);
		}

		public void RemovePane(Type frameworkElementType, PresURL presUrl)
		{
			AnImDomain.Instance.PageCreator.Remove(frameworkElementType, presUrl);
		}

		/// <summary>
		/// Panes are created through the same WindowService.CreatePage call as ordinary pages.
		/// </summary>
		public void CreatePane(FrameworkElement frameworkElement)
		{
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

		public void CreatePageInWindow(Page page)
		{
			WindowService.CreatePageInWindow(page);
		}

		public Window GetCurrentWindow(FrameworkElement element)
		{
			return WindowService.GetOwnerWindow(element);
		}
	}
}
