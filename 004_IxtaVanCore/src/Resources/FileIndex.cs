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

        /// <summary>
        /// The temporary database, emptied once a day.
        /// </summary>
        public const string TempName = "temp.db";
        public static string TempPath => Path.Combine(PackageDir, TempName);

        /// <summary>
        /// The VIP marker file: when it exists, the shape-count limits of the selection masks and
        /// the pack build buttons are lifted.
        /// </summary>
        public const string GaldemexVIPName = "galdemex.vip";
        public static string GaldemexVIPPath => Path.Combine(PackageDir, GaldemexVIPName);

        public const string CacheName = "cache";
        public static string CacheDir => Path.Combine(PackageDir, CacheName);

        /// <summary>
        /// The slide picture exported for the blur and crop commands.
        /// </summary>
        public static string TempSlideCachePath => Path.Combine(CacheDir, "slide.png");

        /// <summary>
        /// Where the signed-in user's avatar is cached.
        /// </summary>
        public static string TempUserCacheDirPath => Path.Combine(CacheDir, "user");
    }
}
