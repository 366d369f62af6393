/*
 * Dialog that edits one draggable animation button's icon, effect type, name and description. The
 * constructor binds the view model. When the dialog loads, it fills the controls from the model
 * and only then attaches the change handlers, so each later user edit is written straight into the
 * model and sets IsChanged. Confirm writes all four values again and closes the dialog with true,
 * while Cancel closes it with false. The upgrade button replaces the button in its parent's list
 * with a grid variant holding the old effect, then closes the dialog with false.
 */
using static IxtaVan.Core.Animation.NativeAnimEffects;
using IxtaVan.Desktop.Animation.Anyi.Effects;
using IxtaVan.Desktop.UI.Providers;
using IxtaVan.Desktop.ViewModels.Anyi;
using IxtaVan.Desktop.ViewModels.Anyi.Dragable;
using IxtaVan.Theme.UI;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.Desktop.UserControls.Anyi
{
    /// <summary>
    /// AnyiEditEffectUserControl.xaml 的交互逻辑
    /// </summary>
    [Core.Attributes.DialogID("AnyiEditEffectUserControl")]
    [Core.Attributes.DialogTitle("修改动画按钮信息")]
    [Desktop.Attributes.PageFixSize(410,double.NaN)]
    public partial class AnyiEditEffectUserControl : UserControl
    {
        /// <summary>
        /// The model being edited; the change handlers write into it while the user edits, so
        /// values reach it before Confirm or Cancel is pressed.
        /// </summary>
        private DragableAnyiEffectViewModel anyiEffectBaseViewModel;
        /// <summary>
        /// Assigned by the caller after construction; while it is null the upgrade button does
        /// nothing, and its position in the parent's Effects list picks the slot that gets
        /// replaced.
        /// </summary>
        internal DragableAnyiEffectViewModel Source;
        /// <summary>
        /// 修改动画按钮基本信息
        /// </summary>
        /// <param name="anyiEffectBaseViewModel"></param>
        public AnyiEditEffectUserControl(DragableAnyiEffectViewModel anyiEffectBaseViewModel)
        {
            // Loaded runs after the constructor has stored the model, so UserControl_Loaded can
            // read it.
            this.Loaded += UserControl_Loaded;

            this.InitializeComponent();

            this.anyiEffectBaseViewModel = anyiEffectBaseViewModel;

            
            // XAML bindings resolve against the edited model.
            this.DataContext = this.anyiEffectBaseViewModel;
        }

        /// <summary>
        /// 修改动画按钮基本信息
        /// </summary>
        /// <param name="anyiEffectBaseViewModel"></param>
        /// <param name="isHiddenUpdateButton">是否隐藏“变体动画按钮”按钮</param>
        public AnyiEditEffectUserControl(DragableAnyiEffectViewModel anyiEffectBaseViewModel, bool isHiddenUpdateButton) : this(anyiEffectBaseViewModel)
        {
            // True hides the upgrade button and swaps the info text for a note that variant
            // buttons are edited only from the animation pack management panel.
            if (isHiddenUpdateButton)
            {
                this.PART_UpdateButton.Visibility = Visibility.Collapsed;
                this.PART_UpdateInfoTextBlock.Text = "动画按钮可以升级为变体按钮，收纳具有相通性的动画按钮。但是注意，变体按钮的编辑仅支持从动画包管理面板进行。";
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.anyiEffectBaseViewModel == null) return;

            // Picks the icon whose short name equals the model's; if none matches, it falls back
            // to the first icon, and First throws if the icon list is empty.
            this.PART_IconBox.SelectedItem = DefaultIconProvider.Instance.Icons.FirstOrDefault(c => c.ShortName == this.anyiEffectBaseViewModel.PackIconShortName);
            if (this.PART_IconBox.SelectedItem == null) this.PART_IconBox.SelectedItem = DefaultIconProvider.Instance.Icons.First();

            // Picks the first effect type whose AnimType falls in the same category as the model's
            // AdvancedNativeAnimType, tested by LegalCompare; if none matches, it falls back to
            // the last type.
            this.PART_EffectTypeBox.SelectedItem = Desktop.UI.Providers.DefaultEffectTypeProvider.Instance.Types.FirstOrDefault(c => LegalCompare(c.AnimType, anyiEffectBaseViewModel.AdvancedNativeAnimType));
            if (this.PART_EffectTypeBox.SelectedItem == null) this.PART_EffectTypeBox.SelectedItem = Desktop.UI.Providers.DefaultEffectTypeProvider.Instance.Types.Last();

            this.PART_NameTextBox.Text = this.anyiEffectBaseViewModel.Name;
            this.PART_DescriptionTextBox.Text = this.anyiEffectBaseViewModel.Description;

            // Handlers attach only after the initial values are set, so filling the controls above
            // does not fire them or mark the model as changed.
            this.PART_IconBox.SelectionChanged += PART_IconBox_SelectionChanged;
            this.PART_EffectTypeBox.SelectionChanged += PART_EffectTypeBox_SelectionChanged;

            this.PART_NameTextBox.TextChanged += PART_NameTextBox_TextChanged;
            this.PART_DescriptionTextBox.TextChanged += PART_DescriptionTextBox_TextChanged;
        }

        private void PART_IconBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips events raised before the control has finished initializing.
            if (!this.IsInitialized) return;
            if (this.anyiEffectBaseViewModel == null) return;
            if (this.PART_IconBox.SelectedItem is not PackageIcon selectedIcon) return;

            this.anyiEffectBaseViewModel.PackIconShortName = selectedIcon.ShortName;
            this.anyiEffectBaseViewModel.IsChanged = true;
        }

        private void PART_EffectTypeBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.IsInitialized) return;
            if (this.anyiEffectBaseViewModel == null) return;
            if (this.PART_EffectTypeBox.SelectedItem is not ColoredEffectType selectedType) return;

            // Stores the type's category from Convert, not the type itself; Confirm later writes
            // the type itself to NativeAnimType.
            this.anyiEffectBaseViewModel.AdvancedNativeAnimType = Convert(selectedType);
            this.anyiEffectBaseViewModel.IsChanged = true;
        }

        private void PART_NameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!this.IsInitialized) return;
            if (this.anyiEffectBaseViewModel == null) return;

            this.anyiEffectBaseViewModel.Name = this.PART_NameTextBox.Text;
            this.anyiEffectBaseViewModel.IsChanged = true;
        }

        private void PART_DescriptionTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!this.IsInitialized) return;
            if (this.anyiEffectBaseViewModel == null) return;

            this.anyiEffectBaseViewModel.Description = this.PART_DescriptionTextBox.Text;
            this.anyiEffectBaseViewModel.IsChanged = true;
        }

        /// <summary>
        /// The Custom type maps to Custom; any other type maps to its abstract category, and a
        /// category outside the four listed also maps to Custom. For example, a type whose
        /// GetAbstactType returns Path yields Path.
        /// </summary>
        private AdvancedNativeAnimTypeEnum Convert(ColoredEffectType c)
        {
            if (Custom.Equals(c.AnimType)) return AdvancedNativeAnimTypeEnum.Custom;
            else
            {
                switch (c.AnimType.GetAbstactType())
                {
                    case IxtaVan.Core.Animation.NativeAnimAbstractType.Enter: return AdvancedNativeAnimTypeEnum.Enter;
                    case IxtaVan.Core.Animation.NativeAnimAbstractType.Exit: return AdvancedNativeAnimTypeEnum.Exit;
                    case IxtaVan.Core.Animation.NativeAnimAbstractType.Emphasis: return AdvancedNativeAnimTypeEnum.Emphasis;
                    case IxtaVan.Core.Animation.NativeAnimAbstractType.Path: return AdvancedNativeAnimTypeEnum.Path;
                }
                return AdvancedNativeAnimTypeEnum.Custom;
            }
        }
        /// <summary>
        /// 动画类型匹配校对工具
        /// </summary>
        /// <param name="c"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        private bool LegalCompare(IxtaVan.Core.Animation.NativeAnimType c, AdvancedNativeAnimTypeEnum d)
        {
            // Custom paired with Custom always matches. Otherwise c is tested by category, so a
            // Path type matches only Path, and a type in an unlisted category matches only Custom.
            if (Custom.Equals(c) && d == AdvancedNativeAnimTypeEnum.Custom) return true;
            else
            {
                switch (c.GetAbstactType())
                {
                    case IxtaVan.Core.Animation.NativeAnimAbstractType.Enter:
                        return d == AdvancedNativeAnimTypeEnum.Enter;
                    case IxtaVan.Core.Animation.NativeAnimAbstractType.Exit:
                        return d == AdvancedNativeAnimTypeEnum.Exit;
                    case IxtaVan.Core.Animation.NativeAnimAbstractType.Emphasis:
                        return d == AdvancedNativeAnimTypeEnum.Emphasis;
                    case IxtaVan.Core.Animation.NativeAnimAbstractType.Path:
                        return d == AdvancedNativeAnimTypeEnum.Path;
                }
                return d == AdvancedNativeAnimTypeEnum.Custom;
            }
        }

        private void PART_CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes without undoing values the change handlers already wrote to the model.
            Desktop.Service.WindowService.CloseDialog(this, false);
        }

        private void PART_ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            // Both selections are required; if either is missing, an error is reported and the
            // dialog stays open.
            if (this.PART_IconBox.SelectedItem is not PackageIcon selectedIcon ||
                this.PART_EffectTypeBox.SelectedItem is not ColoredEffectType selectedType)
            {
                Service.WindowService.SendError($"AnyiEditEffectUserControl.PART_ConfirmButton_Click: selectedIcon {this.PART_IconBox.SelectedItem as PackageIcon} selectedType {this.PART_EffectTypeBox.SelectedItem as ColoredEffectType} ，有至少一项为空");
                return;
            }

            var name = this.PART_NameTextBox.Text;
            var description = this.PART_DescriptionTextBox.Text;
            // The confirmed type is stored as the selected type's AnimType in NativeAnimType.
            var nativeAnimType = selectedType.AnimType;
            var packIconShortName = selectedIcon.ShortName;

            this.anyiEffectBaseViewModel.Name = name;
            this.anyiEffectBaseViewModel.Description = description;
            this.anyiEffectBaseViewModel.NativeAnimType = nativeAnimType;
            this.anyiEffectBaseViewModel.PackIconShortName = packIconShortName;

            Desktop.Service.WindowService.CloseDialog(this, true);
        }

        private void PART_UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            if (Source == null) return;
            // If Source is not in the list, IndexOf gives -1, ElementAtOrDefault returns null, and
            // the upgrade stops.
            var index = this.anyiEffectBaseViewModel.Parent.Effects.IndexOf(Source);
            var srcbutton = this.anyiEffectBaseViewModel.Parent.Effects.ElementAtOrDefault(index);
            if (srcbutton == null) return;
            var gcef = new GridContainerEffect();
            gcef.Name = this.anyiEffectBaseViewModel.Name;
            gcef.Description = this.anyiEffectBaseViewModel.Description;
            // The existing effect becomes the only grid item at position 13, which is also set as
            // the primary position just below.
            gcef.Items.Add(new GridItem() { PosID = 13, AnyiEffect = this.anyiEffectBaseViewModel.Source.AnyiEffect });
            gcef.PrimaryPosID = 13;
            var gcefM = new AnyiGridContainerEffectViewModel(gcef);
            // Links the new variant to the parent's group when a parent exists.
            if (this.anyiEffectBaseViewModel.Parent != null)
                gcefM.AnyiGroupViewModel = this.anyiEffectBaseViewModel.Parent.Source;
            var dgcef = new DragableAnyiGridContainerEffectViewModel(gcefM);
            dgcef.Parent = this.anyiEffectBaseViewModel.Parent;
            // Assigning by index swaps the variant into the same slot, so the button keeps its
            // place in the list.
            this.anyiEffectBaseViewModel.Parent.Effects[index] = dgcef;

            // The dialog closes with false before Update is called on the new variant.
            Desktop.Service.WindowService.CloseDialog(this, false);
            dgcef.Update();
        }
    }
}
