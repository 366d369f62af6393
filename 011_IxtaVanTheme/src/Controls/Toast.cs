/*
 * A templated notice card whose title, text, optional button caption and accent brush are plain
 * dependency properties for the theme style to bind. Its look comes from the default style keyed
 * by the Toast type. When constructed with an action, any button click that bubbles up from inside
 * the card runs that action and goes no further; without an action, the card does not handle
 * clicks.
 */
using IxtaVan.Theme.Helper;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace IxtaVan.Theme.Controls
{
    public class Toast : Control
    {
        public static readonly DependencyProperty ToastTypeProperty =
            DependencyProperty.Register("ToastType", typeof(string), typeof(Toast), new PropertyMetadata(string.Empty));
        public string ToastType
        {
            get { return (string)GetValue(ToastTypeProperty); }
            set { SetValue(ToastTypeProperty, value); }
        }

        public static readonly DependencyProperty HasToastButtonProperty =
            DependencyProperty.Register("HasToastButton", typeof(bool), typeof(Toast), new PropertyMetadata(false));
        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public bool HasToastButton
        {
            get { return (bool)GetValue(HasToastButtonProperty); }
            set { SetValue(HasToastButtonProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(Toast), new PropertyMetadata(string.Empty));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(string), typeof(Toast), new PropertyMetadata(string.Empty));
        /// <summary>
        /// A string, unlike the object Content of a ContentControl; empty by default.
        /// </summary>
        public string Content
        {
            get { return (string)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public static readonly DependencyProperty ButtonContentProperty =
            DependencyProperty.Register("ButtonContent", typeof(string), typeof(Toast), new PropertyMetadata(string.Empty));
        public string ButtonContent
        {
            get { return (string)GetValue(ButtonContentProperty); }
            set { SetValue(ButtonContentProperty, value); }
        }

        public static readonly DependencyProperty ColoredForegroundProperty =
            DependencyProperty.Register("ColoredForeground", typeof(Brush), typeof(Toast), new PropertyMetadata(Brushes.Black));
        /// <summary>
        /// Defaults to black.
        /// </summary>
        public Brush ColoredForeground
        {
            get { return (Brush)GetValue(ColoredForegroundProperty); }
            set { SetValue(ColoredForegroundProperty, value); }
        }

        static Toast()
        {
            // Points the default style lookup at the Toast type so the theme's style for it
            // applies.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Toast), new FrameworkPropertyMetadata(typeof(Toast)));
        }

        private Action _action;

        /// <summary>
        /// Parameterless form, as XAML needs, with no action, so no click handler is attached.
        /// </summary>
        public Toast()
            : this(default(Action))
        {

        }

        public Toast(Action action)
            : base()
        {
            _action = action;
            if (_action != null)
            {
                // Listens to clicks from any ButtonBase in the template, not from a single named
                // button.
                this.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.ButtonTest_Click));
            }
        }

        private void ButtonTest_Click(object sender, RoutedEventArgs e)
        {
            _action?.Invoke();
            // Handled stops the click from bubbling further up the tree.
            e.Handled = true;
        }
    }
}
