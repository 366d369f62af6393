/*
 * Adds and deletes groups and effects on the DragableAnyiDataViewModel taken from the clicked
 * button's DataContext. Both handlers end with UpdateSelectedCount so the model's count follows
 * the edited collections.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxtaVan.Desktop.ViewModels.Anyi.Dragable;
using IxtaVan.Theme.Controls;

namespace IxtaVan.Desktop.UserControls.Anyi;

/// <summary>
/// AnyiPackLibaManagerUserControl.xaml 的交互逻辑
/// </summary>
public partial class AnyiPackLibaManagerUserControl : UserControl
{
    public AnyiPackLibaManagerUserControl()
    {
        InitializeComponent();
    }

    private void BtnAddGroup_OnClick(object? sender, RoutedEventArgs e)
    {
        var vm = GetDataContext(sender);

        if (vm is null)
            return;

        var newGroup = new DragableAnyiGroupViewModel(new IxtaVan.Desktop.ViewModels.Anyi.AnyiGroupViewModel());
        newGroup.Parent = vm;
        vm.Groups.Add(newGroup);
        vm.UpdateSelectedCount();
    }

    private void btnDeleteDataAndGroup_OnClick(object? sender, RoutedEventArgs e)
    {
        // Nothing is read or changed unless the prompt returns exactly true; false and null both
        // cancel.
        var result = NoticeHelper.Show("您确认要删除您的信息吗", "请谨慎删除");

        if (result != true)
            return;

        var vm = GetDataContext(sender);

        //删除Group
        if (vm is null)
            return;

        // Arrays are iterated instead of the live collections, so items can be removed inside the
        // loops.
        var deleteGroups = vm.Groups.ToArray();

        foreach (var group in deleteGroups)
        {
            // A group goes as a whole only when IsSelected is true and IsThreeState is off; any
            // other group stays and loses just its selected effects.
            if (group.IsSelected == true && !group.IsThreeState)
                vm.Groups.Remove(group);
            else
            {
                //删除 Data
                var deleteDatas = group.Effects.ToArray();
                foreach (var data in deleteDatas)
                {
                    if (data.IsSelected)
                        group.Effects.Remove(data);
                }
            }
        }

        vm.UpdateSelectedCount();
    }

    private DragableAnyiDataViewModel? GetDataContext(object? c)
    {
        if (c is null)
            return null;

        if (c is FrameworkElement element)
        {
            if (element.DataContext is DragableAnyiDataViewModel vm)
            {
                return vm;
            }
        }

        return null;
    }
}
