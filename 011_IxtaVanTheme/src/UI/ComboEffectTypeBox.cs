/*
 * A combo box listing coloured effect types. EffectTypes fills it, CurrentColoredEffectType is the
 * selected entry, and OnTypeChanged is raised whenever the selection changes.
 */
using System;
using System.Windows.Controls;

namespace IxtaVan.Theme.UI;

public class ComboEffectTypeBox : ComboBox
{
    public event EventHandler OnTypeChanged;

    public ColoredEffectType[] EffectTypes
    {
        get => ItemsSource as ColoredEffectType[];
        set => ItemsSource = value;
    }

    public ColoredEffectType CurrentColoredEffectType => SelectedItem as ColoredEffectType;

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);
        OnTypeChanged?.Invoke(this, EventArgs.Empty);
    }
}
