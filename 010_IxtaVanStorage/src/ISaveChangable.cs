/*
 * Storable records must expose a settable Id and support cloning.
 */
using System;

namespace IxtaVan.Storage
{
    public interface ISaveChangable : ICloneable
    {
        string Id
        {
            get; set;
        }
    }
}
