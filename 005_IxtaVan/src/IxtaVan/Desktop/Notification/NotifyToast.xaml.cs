/*
 * A small toast window whose title and content come from bindings to a NotifyToastDataContext. The
 * NotifyLevel dependency property is registered with default metadata.
 */
using IxtaVan.Desktop.Controls;
using System.Windows;

namespace IxtaVan.Desktop.Notification
{
    /// <summary>
    /// NotifyToast.xaml 的交互逻辑
    /// </summary>
    public partial class NotifyToast : AWindowBase
    {
        public static readonly DependencyProperty NotifyLevelProperty =
            DependencyProperty.Register("NotifyLevel", typeof(NotifyLevelEnum), typeof(NotifyToast), new PropertyMetadata());
        public NotifyLevelEnum NotifyLevel
        {
            get { return (NotifyLevelEnum)GetValue(NotifyLevelProperty); }
            set { this.SetValue(NotifyLevelProperty, value); }
        }

        public NotifyToast()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent runs before DataContext
        /// is assigned.
        /// </summary>
        public NotifyToast(NotifyToastDataContext dataContext) : this()
        {
            this.DataContext = dataContext;
        }
    }
}
