/*
 * Opens pages and windows as modal or modeless windows, sizes them from their type's attributes,
 * and restores the size and position saved in the hardware database under the page's dialog id.
 * Every window opened here hooks OnWindowClosed, which writes the final geometry back for the next
 * SetPositionAndSize call on that type. Types marked unique are tracked in dialogOpened while
 * open, and a second request for one is refused.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;
using IxtaVan.Core;
using IxtaVan.Core.Attributes;
using IxtaVan.Core.Interfaces;
using IxtaVan.Desktop.Attributes;
using IxtaVan.Desktop.Controls;
using IxtaVan.Desktop.Database;
using IxtaVan.Desktop.Extensions;
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.Models;
using IxtaVan.Desktop.OneScreen;
using TorriTro.OneScreen;
using LiteDB;

namespace IxtaVan.Desktop.Service;

public static class WindowService
{
	/// <summary>
	/// Holds the page types of unique dialogs that are currently open; other types are never added.
	/// </summary>
	private static HashSet<Type> dialogOpened = new HashSet<Type>();

	public static bool IsDialogOpen(Type type)
	{
		return dialogOpened.Contains(type);
	}

	public static bool? CreateDialog(FrameworkElement frameworkElement, bool isDialog = true, string titleName = null)
	{
		// An open unique dialog is not reopened; the caller gets false, the same value a cancelled
		// modal dialog returns.
		if (IsDialogOpen(frameworkElement.GetType()))
		{
			return false;
		}
		AWindow aWindow = new AWindow(frameworkElement);
		SetPositionAndSize(aWindow, frameworkElement.GetType());
		DialogTitleAttribute dialogTitle = (DialogTitleAttribute)Attribute.GetCustomAttribute(frameworkElement.GetType(), typeof(DialogTitleAttribute));
		if (dialogTitle != null)
		{
			aWindow.Title = dialogTitle.Title;
		}
		if (!string.IsNullOrWhiteSpace(titleName))
		{
			aWindow.Title = titleName;
		}
		WindowHelpInfoAttribute helpInfo = (WindowHelpInfoAttribute)Attribute.GetCustomAttribute(frameworkElement.GetType(), typeof(WindowHelpInfoAttribute));
		string helpLink = ((helpInfo == null) ? string.Empty : helpInfo.HelpLink);
		aWindow.SetHelpButtonVisible(helpLink);
		aWindow.Closed += OnWindowClosed;
		aWindow.Icon = new BitmapImage(new Uri("pack://application:,,,/GarroRio;component/Resources/功能魔方.png"));
		if (DialogHelper.IsUnique(frameworkElement.GetType()))
		{
			dialogOpened.Add(frameworkElement.GetType());
			aWindow.Closed += delegate
			{
				dialogOpened.Remove(frameworkElement.GetType());
			};
		}
		bool topMost = DialogHelper.IsTopmost(frameworkElement.GetType());
		// Topmost applies only on the modal path. ShowDialog blocks until the window closes and
		// returns its DialogResult, while the modeless path returns true at once.
		if (isDialog)
		{
			aWindow.Topmost = topMost;
			return aWindow.ShowDialog();
		}
		aWindow.Show();
		return true;
	}

	/// <summary>
	/// GarroRio has no docked panes: a page opens as a modeless dialog.
	/// </summary>
	public static void CreatePage(FrameworkElement frameworkElement)
	{
		CreateDialog(frameworkElement, false);
	}

	/// <summary>
	/// Geometry here is keyed on the window's own type, and no uniqueness check is made.
	/// </summary>
	public static void CreatePageInWindow(System.Windows.Window win)
	{
		SetPositionAndSize(win, win.GetType());
		DialogTitleAttribute dialogTitle = (DialogTitleAttribute)Attribute.GetCustomAttribute(win.GetType(), typeof(DialogTitleAttribute));
		if (dialogTitle != null)
		{
			win.Title = dialogTitle.Title;
		}
		win.Topmost = DialogHelper.IsTopmost(win.GetType());
		win.Closed += OnWindowClosed;
		win.Show();
	}

	public static void CreatePageInWindow(System.Windows.Controls.Page page)
	{
		bool isMode = DialogHelper.IsMode(page.GetType());
		// The page type must carry DialogTitleAttribute, or this line throws
		// NullReferenceException.
		string title = ((DialogTitleAttribute)Attribute.GetCustomAttribute(page.GetType(), typeof(DialogTitleAttribute)))!.Title;
		CreateDialog(page, isMode, title);
	}

	/// <summary>
	/// Lets the hosted element, or a plain window's content, react through IOnClosed before the
	/// window closes; the element must sit inside a window.
	/// </summary>
	public static void CloseDialog(FrameworkElement frameworkElement, bool result)
	{
		System.Windows.Window win = GetOwnerWindow(frameworkElement);
		if (win is AWindow)
		{
			AWindow aWindow = win as AWindow;
			if (aWindow.hostedElement is IOnClosed)
			{
				(aWindow.hostedElement as IOnClosed)?.OnClose();
			}
		}
		else
		{
			(win.Content as IOnClosed)?.OnClose();
		}
		// Setting DialogResult on a window not shown as a dialog throws InvalidOperationException;
		// that is logged, and the finally block still closes the window.
		try
		{
			win.DialogResult = result;
		}
		catch (Exception ex)
		{
			Logger.Error(ex.Message);
		}
		finally
		{
			win.Close();
		}
	}

	public static bool IsModal(System.Windows.Window window)
	{
		// Reads WPF's private modal flag by reflection and reports false if that field is not
		// found.
		FieldInfo field = typeof(System.Windows.Window).GetField("_showingAsDialog", BindingFlags.Instance | BindingFlags.NonPublic);
		if (field != null)
		{
			return (bool)field.GetValue(window);
		}
		return false;
	}

	private static void OnWindowClosed(object sender, EventArgs e)
	{
		System.Windows.Window targetWindow = sender as System.Windows.Window;
		// The key must match the type SetPositionAndSize looked up: the hosted element's type for
		// an AWindow, otherwise the window's own type.
		Type windowType = targetWindow.GetType();
		if (targetWindow is AWindow)
		{
			AWindow aWindow = targetWindow as AWindow;
			if (aWindow.hostedElement != null)
			{
				windowType = aWindow.hostedElement.GetType();
			}
		}
		targetWindow.Closed -= OnWindowClosed;
		// Upsert replaces any earlier record with the same dialog id. Values are truncated to
		// integers, so a Left of 100.7 is stored as 100.
		Access.Hardware(delegate(LiteDatabase db)
		{
			ILiteCollection<WindowPageInfo> collection = db.GetCollection<WindowPageInfo>();
			WindowPageInfo windowPageInfo = new WindowPageInfo
			{
				Id = DialogHelper.GetDialogId(windowType),
				Width = (int)targetWindow.Width,
				Height = (int)targetWindow.Height,
				Left = (int)targetWindow.Left,
				Top = (int)targetWindow.Top
			};
			collection.Upsert(windowPageInfo);
		});
		if (DialogHelper.IsUnique(windowType))
		{
			dialogOpened.Remove(windowType);
		}
	}

	internal static System.Windows.Window GetOwnerWindow(FrameworkElement e)
	{
		return System.Windows.Window.GetWindow(e);
	}

	private static void SetPositionAndSize(System.Windows.Window win, Type pageType)
	{
		// Left and Top are reset first, so a saved record with a negative width or height leaves
		// the window at 0,0 with no centering.
		win.Left = 0.0;
		win.Top = 0.0;
		UniScreen uniScreen = UniScreenExtension.CreateUniScreenFromDB();
		WindowPageInfo pageInfo = null;
		Access.Hardware(delegate(LiteDatabase db)
		{
			ILiteCollection<WindowPageInfo> collection = db.GetCollection<WindowPageInfo>();
			pageInfo = collection.FindById(DialogHelper.GetDialogId(pageType));
		});
		PageFixSizeAttribute customAttribute = (PageFixSizeAttribute)Attribute.GetCustomAttribute(pageType, typeof(PageFixSizeAttribute));
		PageResizableSizeAttribute customAttribute2 = (PageResizableSizeAttribute)Attribute.GetCustomAttribute(pageType, typeof(PageResizableSizeAttribute));
		// A resizable-size attribute takes precedence when a type carries both size attributes.
		if (customAttribute2 != null)
		{
			win.SizeToContent = SizeToContent.Manual;
			System.Windows.Size size = new System.Windows.Size(customAttribute2.DefaultWidth, customAttribute2.DefaultHeight);
			if (pageInfo != null)
			{
				size = new System.Windows.Size(pageInfo.Width, pageInfo.Height);
			}
			// The saved size replaces the default before passing through Resize, and the result is
			// written back so the screen check below uses the size actually applied.
			size = customAttribute2.Resize(size);
			if (pageInfo != null)
			{
				pageInfo.Width = (int)size.Width;
				pageInfo.Height = (int)size.Height;
			}
			win.MaxWidth = customAttribute2.MaxWidth;
			win.MaxHeight = customAttribute2.MaxHeight;
			win.MinWidth = customAttribute2.MinWidth;
			win.MinHeight = customAttribute2.MinHeight;
			win.Width = size.Width;
			win.Height = size.Height;
			win.ResizeMode = ResizeMode.CanResize;
		}
		else if (customAttribute != null)
		{
			win.SizeToContent = customAttribute.ToSizeToContent();
			if (!double.IsNaN(customAttribute.Width))
			{
				win.Width = customAttribute.Width;
			}
			if (!double.IsNaN(customAttribute.Height))
			{
				win.Height = customAttribute.Height;
			}
			win.ResizeMode = ResizeMode.NoResize;
		}
		else
		{
			win.SizeToContent = SizeToContent.WidthAndHeight;
			win.ResizeMode = ResizeMode.NoResize;
		}
		if (pageInfo == null)
		{
			win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
		}
		else if (!(pageInfo.Width < 0 || pageInfo.Height < 0))
		{
			// A saved rectangle that IsWindowInScreen rejects for the screen layout read from the
			// database is centered; otherwise its Left and Top are restored.
			if (!uniScreen.IsWindowInScreen(new System.Windows.Rect(pageInfo.Left, pageInfo.Top, pageInfo.Width, pageInfo.Height).ToRECT()))
			{
				win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			}
			else
			{
				win.Left = pageInfo.Left;
				win.Top = pageInfo.Top;
			}
		}
	}
}
