/*
 * Declares a WPF control that carries an animation pack's image, name, applied flag and multi-mode
 * flag as dependency properties, with no behaviour of its own. Because the values live in the
 * dependency property system, they can be bound, styled and animated. Whatever shows them must
 * read these properties from the control.
 */
using IxtaVan.Desktop.Model;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Size = System.Windows.Size;

namespace IxtaVan.Desktop.UI.Anyi
{
    /// <summary>
    /// Shows an animation pack with its image, name and applied state.
    /// </summary>
    public class AnyiPackFrame : Control
    {
        #region ATTR.

        /// <summary>
        /// Register PackImageSource property
        /// </summary>
        public static readonly DependencyProperty PackImageSourceProperty =
            DependencyProperty.Register("PackImageSource", typeof(ImageSource), typeof(AnyiPackFrame),
                new PropertyMetadata(null));

        /// <summary>
        /// Register PackName property
        /// </summary>
        public static readonly DependencyProperty PackNameProperty =
            DependencyProperty.Register("PackName", typeof(string), typeof(AnyiPackFrame),
                new PropertyMetadata(String.Empty));

        /// <summary>
        /// Register IsApplied property
        /// </summary>
        public static readonly DependencyProperty IsAppliedProperty =
            DependencyProperty.Register("IsApplied", typeof(bool), typeof(AnyiPackFrame), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to false, like IsApplied.
        /// </summary>
        public static readonly DependencyProperty IsMultiModeProperty =
            DependencyProperty.Register("IsMultiMode", typeof(bool), typeof(AnyiPackFrame), new PropertyMetadata(false));

        /// <summary>
        /// PackImageSource property.
        /// </summary>
        public ImageSource PackImageSource
        {
            // The accessors only forward to GetValue and SetValue. WPF bindings and styles write
            // the dependency property directly and skip these wrappers, so logic placed here would
            // not always run.
            get { return (ImageSource)GetValue(PackImageSourceProperty); }
            set { SetValue(PackImageSourceProperty, value); }
        }

        /// <summary>
        /// PackName property.
        /// </summary>
        public string PackName
        {
            // Defaults to an empty string rather than null, so an unset name reads as empty.
            get { return (string)GetValue(PackNameProperty); }
            set { SetValue(PackNameProperty, value); }
        }

        /// <summary>
        /// IsApplied property.
        /// </summary>
        public bool IsApplied
        {
            // Defaults to false until set or bound.
            get { return (bool)GetValue(IsAppliedProperty); }
            set { SetValue(IsAppliedProperty, value); }
        }

        public bool IsMultiMode
        {
            get { return (bool)GetValue(IsMultiModeProperty); }
            set { SetValue(IsMultiModeProperty, value); }
        }
        #endregion
    }
}
