/*
 * The batch-timing dialog of the timeline editor, opened on the last used mode. The selected tab
 * sets the data context's Mode;
 * Preview re-applies it from the snapshot (Rebase, Apply) and records it as LastMode; OK closes
 * with true (the caller's ApplyBeforeSync applies the mode if it differs from LastMode); Cancel
 * closes with false (the caller calls Rebase).
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxtaVan.Core.Attributes;
using IxtaVan.Desktop.Service;

namespace IxtaVan.Desktop.UserControls
{
    [DialogID("EffectOptionUserControl")]
    [DialogTitle("批量调整")]
    public partial class EffectOptionUserControl : UserControl
    {
        private readonly OptionUserControlDataContext _context;

        public EffectOptionUserControl(OptionUserControlDataContext context)
        {
            InitializeComponent();
            _context = context;
            DataContext = context;
            // Opens on the mode used last time (kept in TempData by ApplyBeforeSync).
            var last = AnImDomain.Instance.TempData.TempTimelineApplyDelayMode.ToString();
            foreach (TabItem tab in PART_TabControl.Items)
                if ((string)tab.Tag == last) PART_TabControl.SelectedItem = tab;
        }

        /// <summary>Shows or hides the delay tabs (hidden when only one effect is selected).</summary>
        public void SetDelayTabControlVisibility(bool visible)
        {
            var v = visible ? Visibility.Visible : Visibility.Collapsed;
            PART_DelayRegularTab.Visibility = v;
            PART_DelayDeltaTab.Visibility = v;
            PART_DelayAvaTab.Visibility = v;
            PART_DelayRndTab.Visibility = v;
            if (!visible) PART_TabControl.SelectedIndex = 4;
        }

        private void ReadMode()
        {
            _context.Mode = PART_TabControl.SelectedItem is TabItem { Tag: string mode }
                ? Enum.Parse<OptionUserControlApplyDelayMode>(mode)
                : OptionUserControlApplyDelayMode.None;
        }

        private void OnPreviewClick(object sender, RoutedEventArgs e)
        {
            ReadMode();
            _context.Rebase();
            _context.Apply();
            _context.LastMode = _context.Mode;
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            ReadMode();
            WindowService.CloseDialog(this, true);
        }

        private void OnCancelClick(object sender, RoutedEventArgs e) => WindowService.CloseDialog(this, false);
    }
}
