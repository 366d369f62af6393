/*
 * The delay spreading dialog shown after library effects are applied with Left Shift held. The
 * data class's settings are fields, so the page copies them in and out itself: Preview applies
 * them on the timeline, OK writes them to the effects, Cancel closes (the caller reverts).
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using IxtaVan.Core.Attributes;
using IxtaVan.Desktop.Service;

namespace IxtaVan.Desktop.Pages
{
    [DialogID("EditDelayPage")]
    [DialogTitle("延迟设置")]
    public partial class EditDelayPage : UserControl
    {
        private readonly EditDelayDataContext _context;

        public EditDelayPage(EditDelayDataContext context)
        {
            InitializeComponent();
            _context = context;
            PART_ModeBox.SelectedIndex = Math.Max(0, Array.IndexOf(new[] { "Regular", "Delta", "Ava", "Rnd" }, context.Mode.ToString()));
            PART_Para1.Text = context.Para1.ToString(CultureInfo.InvariantCulture);
            PART_Para2.Text = context.Para2.ToString(CultureInfo.InvariantCulture);
            PART_StartFromDefault.IsChecked = context.IsStartFromDefault;
        }

        private void ReadBack()
        {
            if (PART_ModeBox.SelectedItem is ComboBoxItem { Tag: string mode })
                _context.Mode = Enum.Parse<EffectLibraryApplyDelayMode>(mode);
            if (double.TryParse(PART_Para1.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var p1)) _context.Para1 = p1;
            if (double.TryParse(PART_Para2.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var p2)) _context.Para2 = p2;
            _context.IsStartFromDefault = PART_StartFromDefault.IsChecked == true;
        }

        private void OnPreviewClick(object sender, RoutedEventArgs e)
        {
            ReadBack();
            _context.ApplyInTimeline();
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            ReadBack();
            _context.ApplyFinal();
            WindowService.CloseDialog(this, true);
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            WindowService.CloseDialog(this, false);
        }
    }
}
