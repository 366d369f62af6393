/*
 * A combo box of icons; callers fill and read it through the ComboBox members.
 */
using System.Windows.Controls;

namespace IxtaVan.Theme.UI;

public class ComboIconBox : ComboBox
{
}
