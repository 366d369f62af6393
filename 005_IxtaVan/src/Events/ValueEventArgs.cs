/*
 * Event data carrying a value of type T and a PresURL Source.
 */
using IxtaVan.Core.Model;
using System;

namespace Events
{
    class ValueEventArgs<T> : EventArgs
    {
        public T Value;

        public PresURL Source;
    }
}
