/*
 * Event data carrying only a settable Handled flag.
 */
using System;

namespace IxtaVan.Core.Events
{
    public class SimpleRoutedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}
