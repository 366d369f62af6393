/*
 * The copy InstanceCache stores and hands out, so callers never share the cached object:
 * records are ICloneable (ISaveChangable).
 */
using IxtaVan.Storage;

namespace InstanceCaching
{
    partial class InstanceCache
    {
        private T CloneNewObject<T>(T obj) where T : ISaveChangable
        {
            return (T)obj.Clone();
        }
    }
}
