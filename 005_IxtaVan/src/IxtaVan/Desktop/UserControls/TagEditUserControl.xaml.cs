/*
 * Edits one timeline marker: its time and its text (TagEditDataContext); OK closes with true.
 */
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using IxtaVan.Desktop.Service;

namespace IxtaVan.Desktop.UserControls
{
    public partial class TagEditDataContext : ObservableObject
    {
        /// <summary>
        /// The toolkit's generator turns this field into a TickTime property that raises change
        /// notification, so edits made through that property reach bindings.
        /// </summary>
        [ObservableProperty]
        private double tickTime;

        [ObservableProperty]
        private string content;

        public TagEditDataContext(double currentTick, string content)
        {
            // The fields are set directly rather than through the generated properties, so
            // construction raises no change notifications.
            this.tickTime = currentTick;
            this.content = content;
        }
    }

    public partial class TagEditUserControl : UserControl
    {
        public TagEditUserControl(TagEditDataContext context)
        {
            InitializeComponent();
            DataContext = context;
        }

        /// <summary>
        /// Nothing is copied back here: edits live in the context the caller passed in, and true
        /// tells the caller to read them.
        /// </summary>
        private void OnOkClick(object sender, RoutedEventArgs e) => WindowService.CloseDialog(this, true);

        private void OnCancelClick(object sender, RoutedEventArgs e) => WindowService.CloseDialog(this, false);
    }
}
