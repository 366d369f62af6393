/*
 * A combo box listing colour brushes. Colors fills it, CurrentBrush is the selected brush, and
 * OnColorChanged is raised whenever the selection changes.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxtaVan.Theme.UI;

public class ComboColorBox : ComboBox
{
    public event EventHandler OnColorChanged;

    public SolidColorBrush[] Colors
    {
        get => ItemsSource as SolidColorBrush[];
        set => ItemsSource = value;
    }

    public SolidColorBrush CurrentBrush => SelectedItem as SolidColorBrush;

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);
        OnColorChanged?.Invoke(this, EventArgs.Empty);
    }
}
