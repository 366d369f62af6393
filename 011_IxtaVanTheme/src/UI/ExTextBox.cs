/*
 * The theme's text box; callers use the plain TextBox members.
 */
using System.Windows.Controls;

namespace IxtaVan.Theme.UI;

public class ExTextBox : TextBox
{
}
