/*
 * Returns the add-in cache directory held in FileIndex.CacheDir.
 */
using IxtaVan.Desktop.Resources;

namespace CacheLocation
{
    class CacheDirectoryProvider
    {
        public string GetCacheDirectory()
        {
            return FileIndex.CacheDir;
        }
    }
}
