/*
 * File-system shortcuts shared by the programs (market, desktop, GarroRio, installer): create a
 * folder, ask whether a file is read-only, and open Explorer on a folder or with a file selected.
 * Kept in this lowest shared assembly under the namespace its callers import.
 */
using System.Diagnostics;
using System.IO;

namespace IxtaVan.Core.Utils
{
    public static class FileSystemHelper
    {
        /// <summary>
        /// Creates the folder and its parents when missing; an existing folder is left as is.
        /// </summary>
        public static void CreateFolder(string path)
        {
            if (!string.IsNullOrWhiteSpace(path))
                Directory.CreateDirectory(path);
        }

        public static bool IsFileReadOnly(string path)
        {
            return File.Exists(path) && new FileInfo(path).IsReadOnly;
        }

        public static void StartProcessAndFolder(string folder)
        {
            Process.Start(new ProcessStartInfo("explorer.exe", $"\"{folder}\"") { UseShellExecute = true });
        }

        public static void StartProcessAndSelectFile(string file)
        {
            Process.Start(new ProcessStartInfo("explorer.exe", $"/select,\"{file}\"") { UseShellExecute = true });
        }
    }
}
