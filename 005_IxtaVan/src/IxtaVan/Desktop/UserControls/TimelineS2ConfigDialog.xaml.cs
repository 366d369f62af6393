/*
 * The timeline editor's display settings dialog. The opacities bind to the data context's
 * percent properties; the settings that are Change<T> fields (image paths, preview stretch, preview
 * button opacity, time-bar colour, width lock) are copied in and set back here. OK closes with true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IxtaVan.Core.Attributes;
using IxtaVan.Desktop.Service;
using Microsoft.Win32;

namespace IxtaVan.Desktop.UserControls
{
    [DialogID("TimelineS2ConfigDialog")]
    [DialogTitle("时间轴设置")]
    public partial class TimelineS2ConfigDialog : UserControl
    {
        /// <summary>
        /// One label with semicolon-separated patterns, in the format OpenFileDialog expects.
        /// </summary>
        private const string ImageFilter = "图片|*.png;*.jpg;*.jpeg;*.bmp;*.gif";

        private readonly TimelineS2ConfigDialogDataContext _context;

        public TimelineS2ConfigDialog(TimelineS2ConfigDialogDataContext context)
        {
            InitializeComponent();
            _context = context;
            DataContext = context;
            // These controls are filled by hand rather than bound, so edits stay in the controls
            // until OK and Cancel leaves the settings untouched.
            PART_WallpaperPath.Text = context.WallpaperPath.Value;
            PART_PreviewPath.Text = context.PreviewPath.Value;
            PART_PreviewStretch.ItemsSource = System.Enum.GetValues(typeof(Stretch));
            PART_PreviewStretch.SelectedItem = context.PreviewStretch.Value;
            PART_PreviewButtonOpacity.Value = context.PreviewButtonOpacity.Value;
            // The current colour is the first entry and is selected, so OK with no change writes
            // the same brush back; the three fixed brushes are the alternatives.
            PART_TimeBarColor.Colors = new[] { context.OBTimeBarColor, Brushes.Red, Brushes.Green, Brushes.Blue };
            PART_TimeBarColor.SelectedIndex = 0;
            PART_WidthLocked.IsChecked = context.InformationPanelWidthLocked.Value;
        }

        private static string PickImage()
        {
            var dialog = new OpenFileDialog { Filter = ImageFilter };
            // ShowDialog returns a nullable bool and only true means a file was picked; otherwise
            // null comes back and the callers keep the old path.
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        private void OnPickWallpaper(object sender, RoutedEventArgs e)
        {
            var path = PickImage();
            if (path != null) PART_WallpaperPath.Text = path;
        }

        private void OnPickPreview(object sender, RoutedEventArgs e)
        {
            var path = PickImage();
            if (path != null) PART_PreviewPath.Text = path;
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            _context.WallpaperPath.SetValue(PART_WallpaperPath.Text);
            _context.PreviewPath.SetValue(PART_PreviewPath.Text);
            // The list holds every Stretch value and starts on the current one, so the unboxed
            // selection is one of them.
            _context.PreviewStretch.SetValue((Stretch)PART_PreviewStretch.SelectedItem);
            // The slider gives a double and the cast truncates, so 72.9 is stored as 72.
            _context.PreviewButtonOpacity.SetValue((int)PART_PreviewButtonOpacity.Value);
            _context.OBTimeBarColor = PART_TimeBarColor.CurrentBrush;
            // IsChecked is nullable; only true counts as locked, so an unset state saves false.
            _context.InformationPanelWidthLocked.SetValue(PART_WidthLocked.IsChecked == true);
            WindowService.CloseDialog(this, true);
        }

        private void OnCancelClick(object sender, RoutedEventArgs e) => WindowService.CloseDialog(this, false);
    }
}
