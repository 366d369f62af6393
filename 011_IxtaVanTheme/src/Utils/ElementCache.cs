/*
 * Keeps elements already built from a XAML address, so that a page shown again is reused.
 */
using System.Collections.Generic;
using System.Windows;

namespace IxtaVan.Theme.Utils
{
    public class ElementCache : Dictionary<string, FrameworkElement>
    {
    }
}
