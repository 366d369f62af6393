/*
 * The copy InstanceCache keeps and hands out: records are ICloneable (ISaveChangable).
 */
using IxtaVan.Storage;

namespace InstanceCaching
{
    partial class InstanceCache
    {
        private T GetCloneObject<T>(T obj) where T : ISaveChangable
        {
            return (T)obj.Clone();
        }
    }
}
