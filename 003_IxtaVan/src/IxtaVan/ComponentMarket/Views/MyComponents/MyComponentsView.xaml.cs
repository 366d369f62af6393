/*
 * Code-behind for the installed-components screen. It asks a MyComponentsViewModel supplied from
 * outside to refresh when the view loads and to search when Enter is pressed. It also switches
 * which of three list boxes is shown as the filter radio buttons change. The list boxes share one
 * grid cell, so each handler sets all three visibilities to keep exactly one visible.
 */
using IxtaVan.ComponentMarket.Helpers;
using IxtaVan.ComponentMarket.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxtaVan.ComponentMarket.Views.MyComponents
{
    public partial class MyComponentsView : UserControl
    {
        public MyComponentsView()
        {
            InitializeComponent();
            Loaded += MyComponentsView_Loaded;
        }

        private void MyComponentsView_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model is not created here; if DataContext is anything else, including null,
            // no refresh happens.
            if (DataContext is MyComponentsViewModel viewModel)
            {
                viewModel.Refresh();
            }
        }

        private void PART_AvaliableRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can be raised while the XAML is still loading, before the PART_ fields are
            // assigned. This check skips those early calls, and the same guard opens the other two
            // filter handlers.
            if (!IsInitialized)
            {
                return;
            }
            PART_AvaliableListBox.Visibility = Visibility.Visible;
            PART_DisabledListBox.Visibility = Visibility.Collapsed;
            PART_OutdateListBox.Visibility = Visibility.Collapsed;
            PART_SearchGrid.Visibility = Visibility.Visible;
            PART_SearchGrid.Visibility = Visibility.Visible;
            PART_SearchGridUnderline.Visibility = Visibility.Visible;
        }

        private void PART_DisabledRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (!IsInitialized)
            {
                return;
            }
            PART_AvaliableListBox.Visibility = Visibility.Collapsed;
            PART_DisabledListBox.Visibility = Visibility.Visible;
            PART_OutdateListBox.Visibility = Visibility.Collapsed;
            PART_SearchGrid.Visibility = Visibility.Visible;
            PART_SearchGridUnderline.Visibility = Visibility.Visible;
        }

        private void PART_OutdateRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (!IsInitialized)
            {
                return;
            }
            PART_AvaliableListBox.Visibility = Visibility.Collapsed;
            PART_DisabledListBox.Visibility = Visibility.Collapsed;
            PART_OutdateListBox.Visibility = Visibility.Visible;
            // The outdated list has no search, so the search box and its underline are hidden; the
            // other two filters show them again.
            PART_SearchGrid.Visibility = Visibility.Collapsed;
            PART_SearchGrid.Visibility = Visibility.Collapsed;
            PART_SearchGridUnderline.Visibility = Visibility.Collapsed;
        }

        private void PART_SearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (DataContext is MyComponentsViewModel viewModel)
                {
                    viewModel.Search();
                }
            }
        }

        private void PART_ManageComponentButton_Click(object sender, RoutedEventArgs e)
        {
            WindowHelper.OpenComponentsUpdateFixer();
        }
    }
}
