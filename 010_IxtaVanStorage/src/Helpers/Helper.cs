/*
 * Reports whether a record type carries the immediate-save marker attribute.
 */
using IxtaVan.Storage.Attributes;
using System.Reflection;

namespace IxtaVan.Storage.Helpers
{
    public static class Helper
    {
        public static bool IsJustTimeSave(System.Type type)
        {
            // Lookup includes inherited attributes, so subclasses of a marked class also count.
            JustTimeSaveAttribute attr = type.GetCustomAttribute<JustTimeSaveAttribute>();
            if(attr == null)
                return false;
            return true;
        }
    }
}
