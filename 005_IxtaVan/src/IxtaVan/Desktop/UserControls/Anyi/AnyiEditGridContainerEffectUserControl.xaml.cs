/*
 * Drives an edit dialog around a grid-container view model: the layout combo, the cell grid and a
 * panel of editors for the selected cell. Selecting a cell loads its icon, effect category, name,
 * description and primary flag into the editors. Editor events write straight back into that cell,
 * and an empty placeholder cell is turned into a filled one on its first edit. Copy, cut, paste
 * and delete swap entries in viewModel.Children and then call RefreshLayout. Code that fills the
 * editors detaches the write-back handlers first, so those updates don't echo into the cell, and
 * IsChanged is reset after Loaded and settled by confirm or cancel.
 */
namespace IxtaVan.Desktop.UserControls.Anyi
{
    using IxtaVan.Core;
    using IxtaVan.Core.Animation;
    using IxtaVan.Core.Attributes;
    using IxtaVan.Core.PPTNative;
    using IxtaVan.Desktop.Animation.Anyi;
    using IxtaVan.Desktop.Service;
    using IxtaVan.Desktop.UI.Providers;
    using IxtaVan.Desktop.ViewModels.Anyi;
    using IxtaVan.Desktop.ViewModels.Anyi.Dragable;
    using IxtaVan.Theme.UI;
    using CommunityToolkit.Mvvm.Input;
    using Microsoft.Office.Interop.PowerPoint;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// AnyiEditGridContainerEffectUserControl.xaml 的交互逻辑
    /// </summary>
    [DialogTitle("动画编辑")]
    [DialogID("AnyiEditGridContainerEffectUserControl", IsTopmost = true)]
    [WindowHelpInfo("https://help.example/wiki/anyi-grid-container-edit")]
    public partial class AnyiEditGridContainerEffectUserControl : UserControl
    {
        /// <summary>
        /// The container being edited. It is also the DataContext and owns Children, PrimaryItem,
        /// PrimaryPosID and the layout.
        /// </summary>
        DragableAnyiGridContainerEffectViewModel viewModel;
        /// <summary>
        /// Internal clipboard for copy, cut and paste. It holds the cell object itself, not a
        /// clone, and is null until something is copied or cut.
        /// </summary>
        DragableAnyiEffectGridContainerItemViewModel? CopyedItem;
        /// <summary>
        /// Set only by a successful confirm, just before the dialog closes, so the Closed handler
        /// can tell a confirm from any other way of closing.
        /// </summary>
        bool isConfirm = false;
        public AnyiEditGridContainerEffectUserControl(DragableAnyiGridContainerEffectViewModel anyiEffectBaseViewModel)
        {
            // Subscribed before InitializeComponent because the editors are filled in Loaded,
            // after the constructor has already picked the starting cell.
            this.Loaded += AnyiEditGridContainerEffectUserControl_Loaded;
            InitializeComponent();
            this.viewModel = anyiEffectBaseViewModel;
            this.DataContext = viewModel;
            // Starts with the container's primary cell selected, so Loaded can show its name and
            // description. If PrimaryItem is null, nothing is selected and the text boxes stay
            // empty.
            PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem = viewModel.PrimaryItem;
        }

        /// <summary>
        /// Fills the editors from the container and only then attaches the change handlers, so
        /// these first assignments don't write back into a cell or mark the container changed.
        /// </summary>
        private void AnyiEditGridContainerEffectUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Picks the icon by short name and falls back to the first provider icon when none
            // matches, for example for an unknown short name.
            PackageIcon? icon = DefaultIconProvider.Instance.Icons.FirstOrDefault(c => c.ShortName == viewModel.PackIconShortName)!;
            if (icon == null) icon = DefaultIconProvider.Instance.Icons.First();
            PART_IconBox.SelectedItem = icon;

            // Picks the first provider type whose category matches the container's
            // AdvancedNativeAnimType. For example, Exit selects the first type whose abstract type
            // is Exit, not one particular effect. With no match, the last type in the list is
            // used.
            ColoredEffectType? effectType = DefaultEffectTypeProvider.Instance.Types.FirstOrDefault(c => IsEqual(c.AnimType, viewModel.AdvancedNativeAnimType))!;
            if (effectType == null) effectType = DefaultEffectTypeProvider.Instance.Types.Last();
            PART_EffectTypeBox.SelectedItem = effectType;
            if (viewModel != null && PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem is DragableAnyiEffectGridContainerItemViewModel vm)
            {
                PART_NameTextBox.Text = vm.Name;
                PART_DescriptionTextBox.Text = vm.Description;
            }
            // If no layout item matches viewModel.Layout, the combo is left with no selection.
            DefaultGridContainerLayoutItem? layout = DefaultGridContainerLayoutProvider.Instance.Items.FirstOrDefault(c => c.Type == this.viewModel.Layout)!;
            // The layout combo's SelectionChanged is wired in XAML, so this assignment already
            // runs PART_LayoutComboBox_SelectionChanged and sets IsChanged. The reset at the end
            // of this method clears it again.
            PART_LayoutComboBox.SelectedItem = layout;

            PART_IconBox.SelectionChanged += PART_IconBox_SelectionChanged;
            PART_EffectTypeBox.SelectionChanged += PART_EffectTypeBox_SelectionChanged;
            PART_NameTextBox.TextChanged += PART_NameTextBox_TextChanged;
            PART_DescriptionTextBox.TextChanged += PART_DescriptionTextBox_TextChanged;
            PART_NameTextBox.GotFocus += PART_NameTextBox_GotFocus;
            PART_DescriptionTextBox.GotFocus += PART_DescriptionTextBox_GotFocus;
            PART_GridContainerListBox.PART_GridContainerListBox.SelectionChanged += PART_GridContainerListBox_SelectionChanged;

            // Shortcuts: Ctrl+C copies, Ctrl+V pastes, Ctrl+X cuts and Delete empties the selected
            // cell. As InputBindings on this control, they act while keyboard focus is inside it.
            this.InputBindings.Add(new InputBinding(new RelayCommand(() => PART_GridContatinerItemEditUserControl_CopyButton()), new KeyGesture(Key.C, ModifierKeys.Control)));
            this.InputBindings.Add(new InputBinding(new RelayCommand(() => PART_GridContatinerItemEditUserControl_PasteButton()), new KeyGesture(Key.V, ModifierKeys.Control)));
            this.InputBindings.Add(new InputBinding(new RelayCommand(() => Cut()), new KeyGesture(Key.X, ModifierKeys.Control)));
            this.InputBindings.Add(new InputBinding(new RelayCommand(() => Delete()), new KeyGesture(Key.Delete, ModifierKeys.None)));
            // Everything set above counts as loading, not editing, so the change flag starts
            // false.
            this.viewModel.IsChanged = false;

            // Applies only to a non-modal owner window. Its Closed handler then sets IsChanged
            // from isConfirm, so closing without a confirm reports no change.
            var parent = WindowService.GetOwnerWindow(this);
            if (!WindowService.IsModal(parent))
            {
                parent.Closed += AnyiEditGridContainerEffectUserControl_Closed;
            }
        }

        /// <summary>
        /// Runs when a non-modal owner closes. IsChanged ends up true only if confirm was pressed,
        /// whatever edits were made before.
        /// </summary>
        private void AnyiEditGridContainerEffectUserControl_Closed(object? sender, EventArgs e)
        {
            this.viewModel.IsChanged = this.isConfirm;
        }

        /// <summary>
        /// Tells whether a provider effect type falls in a category. The Custom effect matches
        /// Custom, and every other effect matches by its abstract type. Abstract types outside the
        /// four named ones count as Custom. GetEffectIndex uses the same mapping.
        /// </summary>
        private bool IsEqual(NativeAnimType c, AdvancedNativeAnimTypeEnum typeEnum)
        {
            if (NativeAnimEffects.Custom.Equals(c) && typeEnum == AdvancedNativeAnimTypeEnum.Custom) return true;

            return (c.GetAbstactType()) switch
            {
                NativeAnimAbstractType.Enter => typeEnum == AdvancedNativeAnimTypeEnum.Enter,
                NativeAnimAbstractType.Exit => typeEnum == AdvancedNativeAnimTypeEnum.Exit,
                NativeAnimAbstractType.Emphasis => typeEnum == AdvancedNativeAnimTypeEnum.Emphasis,
                NativeAnimAbstractType.Path => typeEnum == AdvancedNativeAnimTypeEnum.Path,
                _ => typeEnum == AdvancedNativeAnimTypeEnum.Custom,
            };
        }

        /// <summary>
        /// Clears the change flag and closes with a false result. Edits already written into the
        /// cell view models stay on those objects.
        /// </summary>
        private void PART_CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.viewModel.IsChanged = false;
            WindowService.CloseDialog(this, false);
        }

        /// <summary>
        /// Confirm needs both an icon and an effect type selected. If either is missing, it reports
        /// an error and the dialog stays open.
        /// </summary>
        private void PART_ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            PackageIcon? icon = PART_IconBox.SelectedItem as PackageIcon;
            ColoredEffectType? type = PART_EffectTypeBox.SelectedItem as ColoredEffectType;
            if (icon == null || type == null)
            {
                WindowService.SendError($"AnyiEditEffectUserControl.PART_ConfirmButton_Click: selectedIcon {icon} selectedType {type} ，有至少一项为空");
            }
            else
            {
                // The editors show the selected cell, so the container takes that cell's icon,
                // name and description. It also takes the full NativeAnimType of the chosen
                // provider type.
                string name = PART_NameTextBox.Text;
                string description = PART_DescriptionTextBox.Text;
                NativeAnimType nativeType = type.AnimType;
                string shortName = icon.ShortName;

                viewModel.Name = name;
                viewModel.Description = description;
                viewModel.NativeAnimType = nativeType;
                viewModel.PackIconShortName = shortName;

                // Set before closing so the Closed handler of a non-modal owner sees the confirm.
                this.isConfirm = true;
                WindowService.CloseDialog(this, true);
            }
        }

        /// <summary>
        /// Stores the chosen layout type. It marks the container changed in every case, even when
        /// the selection is not a layout item.
        /// </summary>
        private void PART_LayoutComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (PART_LayoutComboBox.SelectedItem is DefaultGridContainerLayoutItem layoutItem)
            {
                viewModel.Layout = layoutItem.Type;
            }
            viewModel.IsChanged = true;
        }

        /// <summary>
        /// Refreshes the editors for the newly selected cell: empty placeholders clear them and
        /// filled cells load their values. A selection that is not a cell view model leaves the
        /// editors as they are.
        /// </summary>
        private void PART_GridContainerListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem is DragableAnyiEffectGridContainerItemViewModel vm)
            {
                if(vm is DragableAnyiEffectGridContainerEmptyItemViewModel)
                    OnEmptyCell();
                else OnNotEmptyCell(vm);
            }
        }
        /// <summary>
        /// Focusing the description of an empty cell first turns it into a filled cell, so the text
        /// typed next is stored on a real item. The conversion also moves the selection to the new
        /// cell.
        /// </summary>
        private void PART_DescriptionTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var vm = PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem as DragableAnyiEffectGridContainerItemViewModel;
            if (vm == null) return;
            if(vm is DragableAnyiEffectGridContainerEmptyItemViewModel empVm)
            {
                vm = ConvertEmptyToNotEmpty(empVm);
            }
        }

        /// <summary>
        /// Works like the description box: focusing the name converts an empty selected cell before
        /// typing starts.
        /// </summary>
        private void PART_NameTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var vm = PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem as DragableAnyiEffectGridContainerItemViewModel;
            if (vm == null) return;
            if (vm is DragableAnyiEffectGridContainerEmptyItemViewModel empVm)
            {
                vm = ConvertEmptyToNotEmpty(empVm);
            }
        }

        /// <summary>
        /// Clears the editors for an empty cell with the write-back handlers detached, so the
        /// cleared values don't go into the cell and don't set IsChanged. Here the effect type
        /// shows the first provider type, while a filled cell with no match shows the last.
        /// </summary>
        private void OnEmptyCell()
        {
            PART_IconBox.SelectionChanged -= PART_IconBox_SelectionChanged;
            PART_EffectTypeBox.SelectionChanged -= PART_EffectTypeBox_SelectionChanged;
            PART_NameTextBox.TextChanged -= PART_NameTextBox_TextChanged;
            PART_DescriptionTextBox.TextChanged -= PART_DescriptionTextBox_TextChanged;
            PART_IconBox.SelectedItem = null;
            PART_EffectTypeBox.SelectedItem = DefaultEffectTypeProvider.Instance.Types.FirstOrDefault();
            PART_NameTextBox.Text = string.Empty;
            PART_DescriptionTextBox.Text = string.Empty;
            // The box is unchecked with its handlers detached, so selecting an empty cell leaves
            // PrimaryItem as it is.
            PART_IsPrimaryButton.Checked -= PART_IsPrimaryButton_Checked;
            PART_IsPrimaryButton.Unchecked -= PART_IsPrimaryButton_Unchecked;
            PART_IsPrimaryButton.IsChecked = false;
            PART_IsPrimaryButton.Checked += PART_IsPrimaryButton_Checked;
            PART_IsPrimaryButton.Unchecked += PART_IsPrimaryButton_Unchecked;
            PART_IconBox.SelectionChanged += PART_IconBox_SelectionChanged;
            PART_EffectTypeBox.SelectionChanged += PART_EffectTypeBox_SelectionChanged;
            PART_NameTextBox.TextChanged += PART_NameTextBox_TextChanged;
            PART_DescriptionTextBox.TextChanged += PART_DescriptionTextBox_TextChanged;
        }

        /// <summary>
        /// Loads a filled cell into the editors with the write-back handlers detached. It uses the
        /// same icon and effect-type lookups and fallbacks as Loaded.
        /// </summary>
        private void OnNotEmptyCell(DragableAnyiEffectGridContainerItemViewModel vm)
        {
            PART_IconBox.SelectionChanged -= PART_IconBox_SelectionChanged;
            PART_EffectTypeBox.SelectionChanged -= PART_EffectTypeBox_SelectionChanged;
            PART_NameTextBox.TextChanged -= PART_NameTextBox_TextChanged;
            PART_DescriptionTextBox.TextChanged -= PART_DescriptionTextBox_TextChanged;

            PackageIcon? icon = DefaultIconProvider.Instance.Icons.FirstOrDefault(c => c.ShortName == vm.PackIconShortName)!;
            if (icon == null) icon = DefaultIconProvider.Instance.Icons.First();
            PART_IconBox.SelectedItem = icon;

            ColoredEffectType? effectType = DefaultEffectTypeProvider.Instance.Types.FirstOrDefault(c => IsEqual(c.AnimType, vm.AdvancedNativeAnimType))!;
            if (effectType == null) effectType = DefaultEffectTypeProvider.Instance.Types.Last();
            PART_EffectTypeBox.SelectedItem = effectType;
            PART_NameTextBox.Text = vm.Name;
            PART_DescriptionTextBox.Text = vm.Description;
            // The primary box is set without its handlers, so showing a cell never reassigns or
            // clears PrimaryItem.
            PART_IsPrimaryButton.Checked -= PART_IsPrimaryButton_Checked;
            PART_IsPrimaryButton.Unchecked -= PART_IsPrimaryButton_Unchecked;
            PART_IsPrimaryButton.IsChecked = vm.IsPrimary;
            PART_IsPrimaryButton.Checked += PART_IsPrimaryButton_Checked;
            PART_IsPrimaryButton.Unchecked += PART_IsPrimaryButton_Unchecked;

            PART_IconBox.SelectionChanged += PART_IconBox_SelectionChanged;
            PART_EffectTypeBox.SelectionChanged += PART_EffectTypeBox_SelectionChanged;
            PART_NameTextBox.TextChanged += PART_NameTextBox_TextChanged;
            PART_DescriptionTextBox.TextChanged += PART_DescriptionTextBox_TextChanged;
        }

        /// <summary>
        /// Writes the chosen icon's short name into the selected cell, and does nothing on a
        /// deselection that adds no icon. An empty cell is then replaced by a filled one that
        /// carries the icon, because the value written first went onto the placeholder.
        /// </summary>
        private void PART_IconBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsInitialized) return;
            if (viewModel == null) return;
            var vm = PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem as DragableAnyiEffectGridContainerItemViewModel;
            if (vm == null) return;
            var selected = e.AddedItems.OfType<PackageIcon>().FirstOrDefault();
            if(selected == null) return;
            vm.PackIconShortName = selected.ShortName;
            if (vm is DragableAnyiEffectGridContainerEmptyItemViewModel empVm)
            {
                vm = ConvertEmptyToNotEmpty(selected, empVm);
            }
            viewModel.IsChanged = true;
        }

        /// <summary>
        /// Converts the empty cell and gives the new filled cell the chosen icon instead of the
        /// default short name.
        /// </summary>
        private DragableAnyiEffectGridContainerItemViewModel ConvertEmptyToNotEmpty(PackageIcon texIcon, DragableAnyiEffectGridContainerEmptyItemViewModel vm)
        {
            var newVm = ConvertEmptyToNotEmpty(vm);
            newVm.PackIconShortName = texIcon.ShortName;
            return newVm;
        }

        /// <summary>
        /// Follows the icon box: GetEffectIndex reduces the chosen type to its category, which is
        /// stored on the selected cell. An empty cell is replaced by a filled one with that
        /// category.
        /// </summary>
        private void PART_EffectTypeBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsInitialized) return;
            if (viewModel == null) return;
            var vm = PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem as DragableAnyiEffectGridContainerItemViewModel;
            if (vm == null) return;
            var selected = e.AddedItems.OfType<ColoredEffectType>().FirstOrDefault();
            if (selected == null) return;
            vm.AdvancedNativeAnimType = GetEffectIndex(selected);
            if (vm is DragableAnyiEffectGridContainerEmptyItemViewModel empVm)
            {
                vm = ConvertEmptyToNotEmpty(selected, empVm);
            }
            viewModel.IsChanged = true;
        }

        /// <summary>
        /// Converts the empty cell and gives the new filled cell the category of the chosen type
        /// instead of the default Enter.
        /// </summary>
        private DragableAnyiEffectGridContainerItemViewModel ConvertEmptyToNotEmpty(ColoredEffectType texIcon, DragableAnyiEffectGridContainerEmptyItemViewModel vm)
        {
            var newVm = ConvertEmptyToNotEmpty(vm);
            newVm.AdvancedNativeAnimType = GetEffectIndex(texIcon);
            return newVm;
        }

        /// <summary>
        /// Reduces a provider effect type to the category a cell stores. The Custom effect gives
        /// Custom, and otherwise the abstract type decides: an Emphasis effect gives Emphasis, and
        /// any unlisted abstract type gives Custom.
        /// </summary>
        private AdvancedNativeAnimTypeEnum GetEffectIndex(ColoredEffectType animType)
        {
            if (NativeAnimEffects.Custom.Equals(animType.AnimType)) return AdvancedNativeAnimTypeEnum.Custom;

            return (animType.AnimType.GetAbstactType()) switch
            {
                NativeAnimAbstractType.Enter => AdvancedNativeAnimTypeEnum.Enter,
                NativeAnimAbstractType.Exit => AdvancedNativeAnimTypeEnum.Exit,
                NativeAnimAbstractType.Emphasis => AdvancedNativeAnimTypeEnum.Emphasis,
                NativeAnimAbstractType.Path => AdvancedNativeAnimTypeEnum.Path,
                _ => AdvancedNativeAnimTypeEnum.Custom,
            };
        }

        /// <summary>
        /// Copies the name into the selected cell on every text change. An empty cell was normally
        /// converted on focus, so the text lands on the filled cell.
        /// </summary>
        private void PART_NameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsInitialized) return;
            if (viewModel == null) return;
            var vm = PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem as DragableAnyiEffectGridContainerItemViewModel;
            if (vm == null) return ;
            vm.Name = PART_NameTextBox.Text;
            viewModel.IsChanged = true;
        }

        /// <summary>
        /// Works like the name box, for the description.
        /// </summary>
        private void PART_DescriptionTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsInitialized) return;
            if (viewModel == null) return;
            var vm = PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem as DragableAnyiEffectGridContainerItemViewModel;
            if (vm == null) return;
            vm.Description = PART_DescriptionTextBox.Text;
            viewModel.IsChanged = true;
        }
        /// <summary>
        /// Makes the selected cell the container's primary item. With nothing selected, PrimaryItem
        /// becomes null.
        /// </summary>
        private void PART_IsPrimaryButton_Checked(object sender, RoutedEventArgs e)
        {
            if (!IsInitialized) return;
            if (viewModel == null) return;
            var vm = PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem as DragableAnyiEffectGridContainerItemViewModel;
            viewModel.PrimaryItem = vm;
            viewModel.IsChanged = true;
        }
        /// <summary>
        /// Clears PrimaryItem whichever cell is selected.
        /// </summary>
        private void PART_IsPrimaryButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!IsInitialized) return;
            if (viewModel == null) return;
            var vm = PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem as DragableAnyiEffectGridContainerItemViewModel;
            viewModel.PrimaryItem = null;
            viewModel.IsChanged = true;
        }
        /// <summary>
        /// Hands Macro_GetEffectInformation to Visitor.RunMacroForShape as a callback. The
        /// recording and the change to the cell happen in that callback.
        /// </summary>
        private void PART_GridContatinerItemEditUserControl_Button_RecordNewEffect(object sender, RoutedEventArgs e)
        {
            if (!IsInitialized) return;
            if (viewModel == null) return;
            Visitor.RunMacroForShape(this.Macro_GetEffectInformation);
        }

        private void PART_GridContatinerItemEditUserControl_CopyButton(object sender, RoutedEventArgs e)
        {
            PART_GridContatinerItemEditUserControl_CopyButton();
        }

        /// <summary>
        /// Remembers the selected cell by reference for a later paste. With nothing selected, it
        /// clears the clipboard.
        /// </summary>
        private void PART_GridContatinerItemEditUserControl_CopyButton()
        {
            if (!IsInitialized) return;
            if (viewModel == null) return;
            var vm = PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem as DragableAnyiEffectGridContainerItemViewModel;
            CopyedItem = vm;
        }

        private void PART_GridContatinerItemEditUserControl_DeleteButton(object sender, RoutedEventArgs e)
        {
            Delete();
        }

        /// <summary>
        /// Replaces the selected cell with a new empty placeholder at the same index. A selection
        /// not found in Children gives index -1, and ElementAtOrDefault(-1) returns null, so
        /// nothing happens.
        /// </summary>
        private void Delete()
        {
            if (!IsInitialized) return;
            if (viewModel == null) return;
            var vm = PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem as DragableAnyiEffectGridContainerItemViewModel;
            var idx = viewModel.Children.IndexOf(vm);
            var originVm = viewModel.Children.ElementAtOrDefault(idx);
            if (originVm == null) return;
            var newVm = new DragableAnyiEffectGridContainerEmptyItemViewModel();
            // The selection moves to the new placeholder with the grid handler detached, and the
            // editors are then cleared for the empty cell.
            viewModel.Children[idx] = newVm;
            PART_GridContainerListBox.PART_GridContainerListBox.SelectionChanged -= PART_GridContainerListBox_SelectionChanged;
            PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem = newVm;
            PART_GridContainerListBox.PART_GridContainerListBox.SelectionChanged += PART_GridContainerListBox_SelectionChanged;
            OnEmptyCell();

            if (idx == viewModel.PrimaryPosID)
            {
                viewModel.PrimaryPosID = idx;
            }

            viewModel.RefreshLayout();
        }

        private void PART_GridContatinerItemEditUserControl_PasteButton(object sender, RoutedEventArgs e)
        {
            PART_GridContatinerItemEditUserControl_PasteButton();
        }

        /// <summary>
        /// Pastes at the selected cell's index. Nothing happens if the clipboard is empty or holds
        /// the selected cell itself. A copied empty cell yields a fresh placeholder, and any other
        /// item yields a new copy view model built from the clipboard item.
        /// </summary>
        private void PART_GridContatinerItemEditUserControl_PasteButton()
        {
            if (!IsInitialized) return;
            if (viewModel == null) return;
            if (CopyedItem == null) return;
            var vm = PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem as DragableAnyiEffectGridContainerItemViewModel;
            if (CopyedItem == vm) return;

            if(CopyedItem is DragableAnyiEffectGridContainerEmptyItemViewModel cEmpty)
            {
                var idx = viewModel.Children.IndexOf(vm);
                var originVm = viewModel.Children.ElementAtOrDefault(idx);
                if (originVm == null) return;
                var newVm = new DragableAnyiEffectGridContainerEmptyItemViewModel();
                PART_GridContainerListBox.PART_GridContainerListBox.SelectionChanged -= PART_GridContainerListBox_SelectionChanged;
                PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem = newVm;
                PART_GridContainerListBox.PART_GridContainerListBox.SelectionChanged += PART_GridContainerListBox_SelectionChanged;
                viewModel.Children[idx] = newVm;

                if (idx == viewModel.PrimaryPosID)
                {
                    viewModel.PrimaryPosID = idx;
                }
            }
            else
            {
                var idx = viewModel.Children.IndexOf(vm);
                var originVm = viewModel.Children.ElementAtOrDefault(idx);
                if (originVm == null) return;
                // The clipboard keeps the same source item, so pasting again builds another new
                // view model from it.
                var newVm = new DragableAnyiEffectGridContainerCopyItemViewModel(CopyedItem);
                viewModel.Children[idx] = newVm;
                PART_GridContainerListBox.PART_GridContainerListBox.SelectionChanged -= PART_GridContainerListBox_SelectionChanged;
                PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem = newVm;
                PART_GridContainerListBox.PART_GridContainerListBox.SelectionChanged += PART_GridContainerListBox_SelectionChanged;
                OnNotEmptyCell(newVm);

                if (idx == viewModel.PrimaryPosID)
                {
                    viewModel.PrimaryPosID = idx;
                }
            }
            viewModel.RefreshLayout();
        }

        /// <summary>
        /// Works like Delete, but the removed cell goes onto the clipboard, so a later paste can
        /// put it at another index. Here Children is updated before the selection moves.
        /// </summary>
        private void Cut()
        {
            if (!IsInitialized) return;
            if (viewModel == null) return;
            var vm = PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem as DragableAnyiEffectGridContainerItemViewModel;
            var idx = viewModel.Children.IndexOf(vm);
            var originVm = viewModel.Children.ElementAtOrDefault(idx);
            if (originVm == null) return;
            var newVm = new DragableAnyiEffectGridContainerEmptyItemViewModel();
            viewModel.Children[idx] = newVm;
            PART_GridContainerListBox.PART_GridContainerListBox.SelectionChanged -= PART_GridContainerListBox_SelectionChanged;
            PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem = newVm;
            PART_GridContainerListBox.PART_GridContainerListBox.SelectionChanged += PART_GridContainerListBox_SelectionChanged;

            if (idx == viewModel.PrimaryPosID)
            {
                viewModel.PrimaryPosID = idx;
            }

            viewModel.RefreshLayout();
            // Assigned after the early return for a missing selection, so a failed cut leaves the
            // clipboard unchanged.
            CopyedItem = originVm;
        }

        /// <summary>
        /// Replaces the selected cell with a filled default: a new AnImClassicEffect, an empty
        /// name, the Ring icon and the Enter category, wrapped in a copy view model with the empty
        /// cell's Parent. Returns null before initialization or when the selection isn't in
        /// Children. It writes at the selected cell's index, not where anyiCell sits, so callers
        /// pass the selected cell.
        /// </summary>
        private DragableAnyiEffectGridContainerItemViewModel? ConvertEmptyToNotEmpty(DragableAnyiEffectGridContainerEmptyItemViewModel anyiCell)
        {
            if (!IsInitialized) return null;
            if (viewModel == null) return null;
            var vm = PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem as DragableAnyiEffectGridContainerItemViewModel;
            var idx = viewModel.Children.IndexOf(vm);
            var originVm = viewModel.Children.ElementAtOrDefault(idx);
            if (originVm == null) return null;
            AnImClassicEffect layer = new AnImClassicEffect();
            var newVm = new DragableAnyiEffectGridContainerCopyItemViewModel(new DragableAnyiEffectGridContainerItemViewModel() { ClassicEffect = layer, Name = string.Empty, PackIconShortName = "Ring", AdvancedNativeAnimType = AdvancedNativeAnimTypeEnum.Enter });
            newVm.Parent = anyiCell.Parent;

            // The conversion counts as an edit even before any value is typed.
            viewModel.IsChanged = true;
            viewModel.Children[idx] = newVm;
            // Selecting the new cell with the grid handler detached keeps the editors as they are,
            // since the caller writes into the new cell next.
            PART_GridContainerListBox.PART_GridContainerListBox.SelectionChanged -= PART_GridContainerListBox_SelectionChanged;
            PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem = newVm;
            PART_GridContainerListBox.PART_GridContainerListBox.SelectionChanged += PART_GridContainerListBox_SelectionChanged;
            if (idx == viewModel.PrimaryPosID)
            {
                viewModel.PrimaryPosID = idx;
            }

            viewModel.RefreshLayout();
            return newVm;
        }

        /// <summary>
        /// Callback from RunMacroForShape. It reads the main sequence of the first slide and the
        /// effects on the first shape, records them, and stores the recording on the selected cell.
        /// An empty cell is converted first, so the recording goes to a filled cell.
        /// </summary>
        private void Macro_GetEffectInformation(BaseMacroArguments marged)
        {
            // The effects are read before the selection is checked, so with nothing selected the
            // recording is dropped.
            Sequence sequence = marged.SlideRange.First().TimeLine.MainSequence!;
            var shape = marged.ShapeRange.First();
            IxtaVan.Core.Animation.EffectInformation effectInfo = IxtaVan.Core.Animation.EffectInformation.Record(Visitor.GetEffectsOnShape(sequence, shape));

            var vm = PART_GridContainerListBox.PART_GridContainerListBox.SelectedItem as DragableAnyiEffectGridContainerItemViewModel;
            if (vm == null) return;
            AnImClassicEffect copy = vm.ClassicEffect!;
            if (vm is DragableAnyiEffectGridContainerEmptyItemViewModel empVm)
            {
                var newVm = ConvertEmptyToNotEmpty(empVm);
                copy = newVm!.ClassicEffect!;
                vm = newVm;
            }
            if (copy == null) return;
            // The cell gets a new AnImClassicEffect constructed from its current one, with
            // EffectInformation and NativeType then set from the recording.
            AnImClassicEffect newEffect = new AnImClassicEffect(copy);
            newEffect.EffectInformation = effectInfo;
            newEffect.NativeType = effectInfo.NativeType;
            vm.ClassicEffect = newEffect;
            viewModel.IsChanged = true;
            WindowService.SendNotice("消息", "动画录入成功");
        }
    }
}
