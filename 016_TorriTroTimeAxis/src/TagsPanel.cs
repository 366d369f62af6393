/*
 * Extends TimeRange with a Tags dependency property holding an untyped list, null by default;
 * nothing here reacts when it changes.
 */
using System.Collections.Generic;
using System.Windows;

namespace TorriTro.TimeAxis
{
    public class TagsPanel : TimeRange
    {
        #region 自定义DP

        /// <summary>
        /// Registered under the same name as the CLR wrapper; WPF bindings and styles call
        /// GetValue/SetValue directly, so logic added to the wrapper would not run for them.
        /// </summary>
        public static readonly DependencyProperty TagsProperty =
            DependencyProperty.Register("Tags",
                typeof(System.Collections.IList),
                typeof(TagsPanel),
                new PropertyMetadata(default(System.Collections.IList)));

        public System.Collections.IList Tags
        {
            get
            {
                return (System.Collections.IList)GetValue(TagsProperty);
            }
            set
            {
                SetValue(TagsProperty, value);
            }
        }

        #endregion
    }
}
