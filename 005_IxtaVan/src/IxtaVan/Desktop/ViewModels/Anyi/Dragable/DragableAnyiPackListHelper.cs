/*
 * Keeps an attached SelectedItems list in step with a Selector's multi-selection. Setting the
 * property runs the coerce callback, which subscribes to the selector's SelectionChanged once,
 * tracked in the static map. Each later selection change rebuilds the list from the item
 * containers and writes it back. A selector whose property is never set is never hooked.
 */
namespace IxtaVan.Desktop.ViewModels.Anyi.Dragable;

using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

/// <summary>
/// 多选指定容器辅助工具（不考虑虚拟化能力）
/// 只是收集选中的子项
/// </summary>
public class DragableAnyiPackListHelper
{
    public static readonly DependencyProperty SelectedItemsProperty =
        DependencyProperty.RegisterAttached("SelectedItems", typeof(IEnumerable), typeof(DragableAnyiPackListHelper),
            new PropertyMetadata(null)
            {
                PropertyChangedCallback = OnIsCountReached,
                CoerceValueCallback = OnSelectedItemsLoading// 主要用于初始化selector和添加事件以及其他初始化
            });

    // 已登记选择事件的Selector
    static readonly ConditionalWeakTable<Selector, object> map = new();

    /// <summary>
    /// 设置SelectedItems时，如果该Selector尚未登记，就订阅其选择变化并登记
    /// </summary>
    /// <param name="d"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    private static object OnSelectedItemsLoading(DependencyObject d, object value)
    {
        if (d is Selector selector)
        {
            // 没有选择器就选择一个然后加入
            if (!map.TryGetValue(selector, out _))
            {
                selector.SelectionChanged += SelectionChanged;
                map.Add(selector, new object());
            }
        }

        return value;
    }

    private static void OnIsCountReached(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {

    }

    // 当选择变化时更新SelectedItems属性
    static void SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (sender is not Selector selector) return;

        var selectedItems = new List<object>();

        // Only items that have a container are checked: ContainerFromIndex returns null for the
        // others, so those items are skipped even if they are selected.
        var gen = selector.ItemContainerGenerator;
        int count = gen.Items.Count; // 列表的元素数量
        // 遍历整个容器的子项
        for (int i = 0; i < count; i++)
        {
            // 忽略虚拟化时，该方法可获取列表项显示对应容器
            var item = gen.ContainerFromIndex(i);

            // 判断对应子项是否被选中，如果被选中则加入列表
            if (item is not null && Selector.GetIsSelected(item))
            {
                // Adds the data item from Items, not its container.
                selectedItems.Add(gen.Items[i]);
            }
        }

        // A new list is written each time, so the property value always changes; the coerce
        // callback runs again but finds the selector already in map.
        SetSelectedItems(selector, selectedItems);
    }

    // 作为Attached Properity的GetValue方法的
    public static IEnumerable GetSelectedItems(DependencyObject obj)
    {
        return (IEnumerable?)obj.GetValue(SelectedItemsProperty);
    }

    // 作为Attached Properity的SetValue方法的
    public static void SetSelectedItems(DependencyObject obj, IEnumerable? value)
    {
        obj.SetValue(SelectedItemsProperty, value);
    }
}
