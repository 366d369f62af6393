/*
 * Builds local storage paths under the user's roaming ApplicationData folder, recomputing each one
 * on every access.
 */
using System.IO;

namespace IxtaVan.ComponentMarket.Resources
{
    public class FileIndex
    {
        // 文件名常量

        public const string AppDataName = "DORLATRA";

        public static string PackageDir
            => Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), AppDataName);


        public const string Comps = "comps";
        /// <summary>
        /// Resolves to ApplicationData, then AppDataName, then "comps".
        /// </summary>
        public static string CompsDir
            => Path.Combine(PackageDir, Comps);

        // 组件下载配置文件 - xml
        public const string CompsConfig = "compconfig.xml";
        /// <summary>
        /// The config file sits directly in PackageDir, next to CompsDir rather than inside it.
        /// </summary>
        public static string CompsConfigFilePath
            => Path.Combine(PackageDir, CompsConfig);
    }
}
