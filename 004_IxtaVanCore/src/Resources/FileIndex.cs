using System;
using System.IO;

namespace IxtaVan.Desktop.Resources
{
    /// <summary>
    /// 标准文件文件名定义
    /// </summary>
    public static class FileIndex
    {
        public const string AppDataName = "DORLATRA";

        /// <summary>
        /// Recomputed on every read, and no directory is created here.
        /// </summary>
        public static string PackageDir => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), FileIndex.AppDataName);
        public const string DataBaseName = "user.db";
        public static string DataBasePath => Path.Combine(PackageDir, DataBaseName);

        public const string HardwareName = "hardware.db";
        public static string HardwarePath => Path.Combine(PackageDir, HardwareName);
    }
}
