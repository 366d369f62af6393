/*
 * A two-state toggle whose state reads as an integer: 0 when off, 1 when on. Each toggle raises
 * OnCurrentValueChanged with the new value.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace IxtaVan.Theme.UI;

public class ExToggleButton : ToggleButton
{
    public event EventHandler<int> OnCurrentValueChanged;

    public int CurrentValue
    {
        get => IsChecked == true ? 1 : 0;
        set => IsChecked = value != 0;
    }

    protected override void OnChecked(RoutedEventArgs e)
    {
        base.OnChecked(e);
        OnCurrentValueChanged?.Invoke(this, CurrentValue);
    }

    protected override void OnUnchecked(RoutedEventArgs e)
    {
        base.OnUnchecked(e);
        OnCurrentValueChanged?.Invoke(this, CurrentValue);
    }
}
