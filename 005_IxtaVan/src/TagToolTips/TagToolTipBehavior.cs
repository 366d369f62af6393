/*
 * Adds an attached HasTagToolTip flag. Setting it to true on an XTagItem gives the item a tooltip
 * with two centred lines: its CurrentTick shown as time, and its Content. The tooltip's width
 * follows the length of the content. A ToolTip object the item already has is reused as it is.
 */
using System;
using System.Windows;

namespace TagToolTips
{
    class TagToolTipBehavior
    {
        public static readonly DependencyProperty HasTagToolTipProperty =
            DependencyProperty.RegisterAttached("HasTagToolTip", typeof(bool), typeof(TagToolTipBehavior), new PropertyMetadata(false, OnHasTagToolTipChanged));

        private static void OnHasTagToolTipChanged(DependencyObject c, DependencyPropertyChangedEventArgs d)
        {
            // Acts only on a change to true on an XTagItem; setting the flag back to false leaves
            // the tooltip in place.
            if (!d.NewValue.Equals(true)) return;
            if (c is not TorriTro.TimeAxis.XTagItem item) return;

            System.Windows.Controls.ToolTip? toolTip = null;
            // An existing ToolTip object is kept without adding any content, while any other
            // ToolTip value, such as a plain string, is replaced.
            if (item.ToolTip is System.Windows.Controls.ToolTip existingToolTip)
            {
                toolTip = existingToolTip;
            }
            else
            { 
                toolTip = CreateToolTip();
                // The fixed height fits the two lines of text.
                toolTip.Height = 50;
                var stackPanel = new System.Windows.Controls.StackPanel
                {
                    Orientation = System.Windows.Controls.Orientation.Vertical,
                    HorizontalAlignment = HorizontalAlignment.Center,
                };
                System.Windows.Controls.TextBlock tick = new()
                {
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                // Each binding names the item as Source, so the text follows the item whatever the
                // tooltip's DataContext is.
                tick.SetBinding(System.Windows.Controls.TextBlock.TextProperty, new System.Windows.Data.Binding(nameof(item.CurrentTick))
                {
                    Source = item,
                    Converter = new TimeAxisConverters.SecondsToTimeConverter()
                });
                System.Windows.Controls.TextBlock text = new()
                {
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                text.SetBinding(System.Windows.Controls.TextBlock.TextProperty, new System.Windows.Data.Binding(nameof(item.Content))
                {
                    Source = item
                });
                stackPanel.Children.Add(tick);
                stackPanel.Children.Add(text);
                // The width is recomputed through TextWidthConverter whenever Content changes.
                toolTip.SetBinding(System.Windows.Controls.ToolTip.WidthProperty, new System.Windows.Data.Binding(nameof(item.Content))
                {
                    Source = item,
                    Converter = new TextWidthConverters.TextWidthConverter()
                });
                toolTip.Content = stackPanel;
                toolTip.HorizontalContentAlignment = HorizontalAlignment.Center;
            }
            item.ToolTip = toolTip;

        }

        private static System.Windows.Controls.ToolTip CreateToolTip()
        {
            // Each call loads the theme dictionary anew. If the key is missing, the lookup gives
            // null and the tooltip falls back to its default style.
            Uri uri = new("pack://application:,,,/IxtaVan.Theme;component/UI/ToolTip.xaml");
            ResourceDictionary rd = new()
            {
                Source = uri
            };

            string s = "Main.ToolTip.ContentStyle";

            var obj = rd[s] as Style;

            System.Windows.Controls.ToolTip toolTip = new()
            {
                Style = obj
            };

            return toolTip;
        }

        public static bool GetHasTagToolTip(DependencyObject obj)
        {
            return (bool)obj.GetValue(HasTagToolTipProperty);
        }

        public static void SetHasTagToolTip(DependencyObject obj, bool value)
        {
            obj.SetValue(HasTagToolTipProperty, value);
        }
    }
}
