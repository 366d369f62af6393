/*
 * Visual-tree and XAML loading helpers: the nearest element of a type at or above a given one, and
 * an element loaded from a pack or relative .xaml address.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace IxtaVan.Theme.Helper
{
    public static class WPFHelper
    {
        /// <summary>
        /// The element itself counts, so a container finds itself. Null when none is found.
        /// </summary>
        public static T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null)
            {
                if (element is T found)
                {
                    return found;
                }
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return null;
        }

        public static FrameworkElement CreateFromUriString(string uri)
        {
            const string prefix = "pack://application:,,,";
            if (uri.StartsWith(prefix))
            {
                uri = uri.Substring(prefix.Length);
            }
            return Application.LoadComponent(new Uri(uri, UriKind.Relative)) as FrameworkElement;
        }
    }
}
