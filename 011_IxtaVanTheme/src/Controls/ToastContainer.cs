/*
 * A Grid that hosts sliding toasts. The static entry points take any element, find the
 * ToastContainer above it through WPFHelper.FindAncestor, and have that container add a Toast,
 * style it by kind, slide it down with a margin animation and remove it two seconds later. The
 * instance methods follow the same path starting from the container itself. Each returned task
 * finishes only after the toast is removed, so awaiting a call waits about two seconds. Toasts
 * added close together share the grid's cell, are all top-aligned and overlap instead of stacking.
 */
using IxtaVan.Theme.Helper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace IxtaVan.Theme.Controls
{
	public class ToastContainer : Grid
	{
		private async Task DisplayToast(ToastEnum type, string title, string content, bool hasButton, string buttonContent, Action buttonAction)
		{
			// A null action leaves the toast without a click handler.
			var toast = new Toast(buttonAction);
			ResourceDictionary resource = new ResourceDictionary();
			// The toast dictionary is loaded again for every toast.
			resource.Source = new Uri("pack://application:,,,/IxtaVan.Theme;component/UI/Toast.xaml");
			string styleName = "AnIm.Toast.PrimaryStyle";

			// Only Info gets InfoStyle and every other kind gets ErrorStyle, so the Primary name
			// set above is always replaced.
			if (type == ToastEnum.Info)
			{
				styleName = "AnIm.Toast.InfoStyle";
			}
			else
			{
				styleName = "AnIm.Toast.ErrorStyle";
			}

			Style style = resource[styleName] as Style;

			toast.VerticalAlignment = VerticalAlignment.Top;
			toast.Style = style;
			toast.Title = title;
			toast.Content = content;
			toast.HasToastButton = hasButton;
			toast.ButtonContent = buttonContent;
			this.Children.Add(toast);
			ApplyStart(toast);

			// Removal is timed from when the toast was added, whether or not its button was
			// clicked.
			await Task.Delay(2000);
			// Dispatcher.Invoke keeps the removal on the UI thread that owns the grid.
			Application.Current.Dispatcher.Invoke(() => this.Children.Remove(toast));
		}

		private void ApplyStart(Toast toast)
		{
			var thicknessAnimation = new ThicknessAnimation();
			// Animates the margin from its current value to 36 from the top over 300 ms with a
			// quartic ease-out; this time counts toward the two seconds the toast is shown.
			thicknessAnimation.To = new Thickness(0, 36, 0, 0);
			thicknessAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(300));
			thicknessAnimation.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
			toast.BeginAnimation(Toast.MarginProperty, thicknessAnimation);
		}

		private static async Task Display(DependencyObject dependencyObject, ToastEnum type, string title, string content, bool hasButton, string buttonContent, Action buttonAction)
		{
			// A null element or no container found means the call quietly does nothing and
			// completes at once.
			if (dependencyObject is null)
			{
				return;
			}

			var container = WPFHelper.FindAncestor<ToastContainer>(dependencyObject);

			if (container is null)
			{
				return;
			}

			await container.DisplayToast(type, title, content, hasButton, buttonContent, buttonAction);
		}

		private static async Task DisplayInfo(DependencyObject dependencyObject, string title, string content, bool hasButton, string buttonContent, Action buttonAction)
		{
			await Display(dependencyObject, ToastEnum.Info, title, content, hasButton, buttonContent, buttonAction);
		}

		private static async Task DisplayError(DependencyObject dependencyObject, string title, string content, bool hasButton, string buttonContent, Action buttonAction)
		{
			await Display(dependencyObject, ToastEnum.Error, title, content, hasButton, buttonContent, buttonAction);
		}

		/// <summary>
		/// Overloads without a button pass false, an empty caption and no action; those with a
		/// button always pass true for hasButton.
		/// </summary>
		public static async Task DisplayInfo(DependencyObject dependencyObject, string title, string content)
		{
			await DisplayInfo(dependencyObject, title, content, false, string.Empty, default(Action));
		}

		public static async Task DisplayInfo(DependencyObject dependencyObject, string title, string content, string buttonContent, Action buttonAction)
		{
			await DisplayInfo(dependencyObject, title, content, true, buttonContent, buttonAction);
		}

		public static async Task DisplayError(DependencyObject dependencyObject, string title, string content)
		{
			await DisplayError(dependencyObject, title, content, false, string.Empty, default(Action));
		}

		public static async Task DisplayError(DependencyObject dependencyObject, string title, string content, string buttonContent, Action buttonAction)
		{
			await DisplayError(dependencyObject, title, content, true, buttonContent, buttonAction);
		}

		private async Task DisplayInfo(string title, string content, bool hasButton, string buttonContent, Action buttonAction)
		{
			await Display(this, ToastEnum.Info, title, content, hasButton, buttonContent, buttonAction);
		}

		private async Task DisplayError(string title, string content, bool hasButton, string buttonContent, Action buttonAction)
		{
			await Display(this, ToastEnum.Error, title, content, hasButton, buttonContent, buttonAction);
		}

		public async Task DisplayInfo(string title, string content)
		{
			await DisplayInfo(this, title, content, false, string.Empty, default(Action));
		}

		public async Task DisplayInfo(string title, string content, string buttonContent, Action buttonAction)
		{
			await DisplayInfo(this, title, content, true, buttonContent, buttonAction);
		}

		public async Task DisplayError(string title, string content)
		{
			await DisplayError(this, title, content, false, string.Empty, default(Action));
		}

		public async Task DisplayError(string title, string content, string buttonContent, Action buttonAction)
		{
			await DisplayError(this, title, content, true, buttonContent, buttonAction);
		}
	}
}
