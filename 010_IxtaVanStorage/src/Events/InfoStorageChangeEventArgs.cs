/*
 * Carries the type and key of a stored record that changed.
 */
using System;

namespace IxtaVan.Storage.Events
{
    public class InfoStorageChangeEventArgs : EventArgs
    {
        public Type Type
        {
            get; set;
        }
        public string Key
        {
            get; set;
        }
    }
}
