/*
 * Opens one of three LiteDB files for the length of a callback and disposes it afterwards: the
 * main database, a temporary store that is emptied daily, and a hardware database. Each call first
 * makes sure the package folder exists, then logs failures at Info level instead of throwing them.
 */
using IxtaVan.Core.Utils;
using LiteDB;
using System;

namespace IxtaVan.Desktop.Database
{
    public static class Access
    {
        static object _obj;
        static Access()
        {
            _obj = new object();
        }
        public static void Connect(Action<LiteDatabase> dbManu)
        {
            var path = Resources.FileIndex.DataBasePath;
            FileSystemHelper.CreateFolder(Resources.FileIndex.PackageDir);
            using (var db = new LiteDatabase(path))
            {
                // Only exceptions from the callback are caught here; creating the folder or
                // opening the file can still throw to the caller.
                try
                {
                    dbManu(db);
                }
                catch (Exception ex)
                {
                    Core.Logger.Info("Access.Connect: " + ex.Message);
                }
            }
        }
        public static void Temp(Action<LiteDatabase> dbManu)
        {
            try
            {
                var path = Resources.FileIndex.TempPath;
                FileSystemHelper.CreateFolder(Resources.FileIndex.PackageDir);
                if (System.IO.File.Exists(path))
                {
                    var dateTime = System.IO.File.GetLastWriteTime(path);
                    // Deletes a file last written before today's midnight, so temporary data lasts
                    // at most until the day changes: a file written yesterday at 23:59 is deleted
                    // on today's first call, and one written today at 00:01 is kept.
                    if (dateTime < DateTime.Today)
                    {
                        System.IO.File.Delete(path);
                        Core.Logger.Info("Access.Temp: 已清除过期数据库。");
                    }
                }
                using (var db = new LiteDatabase(path))
                {

                    dbManu(db);
                }

            }
            catch (Exception ex)
            {

                Core.Logger.Info("Access.Temp: " + ex.Message);
            }

        }
        public static void Hardware(Action<LiteDatabase> dbManu)
        {
            try
            {
                var path = Resources.FileIndex.HardwarePath;
                FileSystemHelper.CreateFolder(Resources.FileIndex.PackageDir);
                using (var db = new LiteDatabase(path))
                {
                    dbManu(db);
                }
            }
            catch (Exception ex)
            {

                Core.Logger.Info("Access.Hardware: " + ex.Message);
            }

        }
    }
}
