/*
 * Finds the programs installed beside the add-in. The install folder is the folder of the add-in
 * manifest registered for PowerPoint (HKCU\software\microsoft\office\powerpoint\addins\Dorlatra).
 */
using Microsoft.Win32;
using System;
using System.IO;

namespace IxtaVan.InstallCore
{
    public enum Softwares
    {
        /// <summary>
        /// The desktop studio, IxtaVan.Desktop.exe.
        /// </summary>
        Stuido,
    }

    public static class SoftwareOperator
    {
        private const string AddInKey = "software\\microsoft\\office\\powerpoint\\addins\\Dorlatra";

        /// <summary>
        /// False, with a null path, when the add-in is not registered or the program file is not there.
        /// </summary>
        public static bool TryGetSoftwarePath(Softwares software, out string path)
        {
            path = null;
            if (!OperatingSystem.IsWindows())
                return false;
            using RegistryKey key = Registry.CurrentUser.OpenSubKey(AddInKey);
            var manifest = key?.GetValue("Manifest") as string;
            if (string.IsNullOrWhiteSpace(manifest))
                return false;
            // "file:///C:/x/AnImV.vsto|vstolocal" -> "C:\x"
            var dir = Path.GetDirectoryName(new Uri(manifest.Split('|')[0]).LocalPath);
            var file = Path.Combine(dir, "IxtaVan.Desktop.exe");
            if (!File.Exists(file))
                return false;
            path = file;
            return true;
        }
    }
}
