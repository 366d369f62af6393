/*
 * Base window whose template supplies an optional close button, help button, draggable title area
 * and initial overlay border. OnApplyTemplate finds these named parts and hooks them, and OnClosed
 * unhooks them; any part the template lacks is skipped. HelpLink controls both whether the help
 * button shows and what it opens, and ShowFocus fades the overlay out.
 */
using IxtaVan.Desktop.Helper;
using IxtaVan.Theme.Utils;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Point = System.Drawing.Point;

namespace IxtaVan.Desktop.Controls
{
    [TemplatePart(Name = "PART_HelpButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_CloseButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_Title", Type = typeof(Border))]
    public class AWindowBase : Window
    {
        /// <summary>
        /// Optional template part named PART_InitBorder; it is null when the template has none,
        /// which makes ShowFocus do nothing.
        /// </summary>
        private Border PART_InitBorder;

        /// <summary>
        /// Defaults to a black brush.
        /// </summary>
        public static readonly DependencyProperty CloseButtonForegroundProperty = DependencyProperty.Register(
            "CloseButtonForeground",
            typeof(SolidColorBrush),
            typeof(AWindowBase),
            new FrameworkPropertyMetadata(Brushes.Black));

        public SolidColorBrush CloseButtonForeground
        {
            get { return (SolidColorBrush) GetValue(CloseButtonForegroundProperty); }
            set { SetValue(CloseButtonForegroundProperty, value); }
        }

        /// <summary>
        /// Defaults to 24.
        /// </summary>
        public static readonly DependencyProperty TitleFontSizeProperty = DependencyProperty.Register(
            "TitleFontSize",
            typeof(double),
            typeof(AWindowBase),
            new FrameworkPropertyMetadata(24.0));

        public double TitleFontSize
        {
            get { return (double) GetValue(TitleFontSizeProperty); }
            set { SetValue(TitleFontSizeProperty, value); }
        }

        /// <summary>
        /// 用于外部的间距
        /// </summary>
        public static readonly DependencyProperty OutMarginProperty =
            DependencyProperty.Register("OutMargin",
            typeof(Thickness),
            typeof(AWindowBase),
            new PropertyMetadata(new Thickness(20, 12, 20, 20)));

        public Thickness OutMargin
        {
            get => (Thickness)GetValue(OutMarginProperty);
            set => SetValue(OutMarginProperty, value);
        }

        /// <summary>
        /// Read when the template is applied, so setting it later does not change whether the help
        /// button shows.
        /// </summary>
        public string HelpLink { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var closeButton = GetTemplateChild("PART_CloseButton") as Button;
            if (closeButton != null)
            {
                closeButton.Click += CloseButton_Click;
            }

            var titleBorder = GetTemplateChild("PART_Title") as Border;
            if (titleBorder != null)
            {
                titleBorder.MouseMove += TitleBorder_MouseMove;
            }

            PART_InitBorder = GetTemplateChild("PART_InitBorder") as Border;

            var helpButton = GetTemplateChild("PART_HelpButton") as Button;
            if (helpButton != null)
            {
                helpButton.Click += HelpButton_Click;
                // A blank link hides the button but keeps its layout space, because Hidden is used
                // rather than Collapsed.
                if (string.IsNullOrWhiteSpace(HelpLink))
                {
                    helpButton.Visibility = Visibility.Hidden;
                }
                else
                {
                    helpButton.Visibility = Visibility.Visible;
                }
            }
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(HelpLink))
            {
                return;
            }

            // UseShellExecute hands the link to the shell, which opens it with the default handler.
            Process.Start(new ProcessStartInfo(HelpLink) { UseShellExecute = true });
        }

        /// <summary>
        /// Virtual so that derived windows can change what the close button does.
        /// </summary>
        protected virtual void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting DialogResult throws when the window was not opened with ShowDialog; the
                // exception is swallowed so Close still runs.
                DialogResult = false;
            }
            catch (System.Exception)
            {
            }

            Close();
        }

        /// <summary>
        /// Unhooks the same parts that OnApplyTemplate hooked, finding them again by name, so a
        /// part missing then is skipped now too.
        /// </summary>
        protected override void OnClosed(System.EventArgs e)
        {
            var closeButton = GetTemplateChild("PART_CloseButton") as Button;
            if (closeButton != null)
            {
                closeButton.Click -= CloseButton_Click;
            }

            var titleBorder = GetTemplateChild("PART_Title") as Border;
            if (titleBorder != null)
            {
                titleBorder.MouseMove -= TitleBorder_MouseMove;
            }

            var helpButton = GetTemplateChild("PART_HelpButton") as Button;
            if (helpButton != null)
            {
                helpButton.Click -= HelpButton_Click;
            }
            base.OnClosed(e);
        }

        private void TitleBorder_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove is only valid while the left button is down, so moves without it are
            // ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Fades PART_InitBorder from fully opaque to transparent over 400 ms with a cubic
        /// ease-out; the animation then holds the final opacity of 0.
        /// </summary>
        public virtual void ShowFocus()
        {
            if (PART_InitBorder == null)
            {
                return;
            }

            DoubleAnimation animation = new DoubleAnimation();
            animation.Duration = new Duration(TimeSpan.FromMilliseconds(400));
            animation.EasingFunction = new CubicEase() {EasingMode = EasingMode.EaseOut};
            animation.From = 1.0;
            animation.To = 0;
            PART_InitBorder.BeginAnimation(OpacityProperty, animation);
        }
    }
}
