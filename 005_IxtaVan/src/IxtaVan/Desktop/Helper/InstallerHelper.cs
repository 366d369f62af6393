/*
 * Reads add-in details from HKEY_CURRENT_USER. The install folder and channel come from
 * PowerPoint's add-in key for AddInName, and the last update-check date comes from the matching
 * Uninstall subkey. InstalledPath takes the key's Manifest value, keeps only its directory, and
 * strips a file-URI prefix. Values are read again on every call; nothing is cached.
 */
using Microsoft.Win32;
using System;
using System.Globalization;
using System.IO;

namespace IxtaVan.Desktop.Helper
{
    public static class InstallerHelper
    {
        public const string AddInName = "Dorlatra";
        /// <summary>
        /// Gives an empty string when the add-in key or its Manifest value is missing.
        /// </summary>
        public static string InstalledPath
        {
            get
            {
                //获取查找到的app路径
                string path = ReadRegistry();

                return path;
            }
        }

        private static string ReadPath()
        {
            using (RegistryKey software = Registry.CurrentUser)
            {
                string path = string.Empty;
                path = $@"software\microsoft\office\powerpoint\addins\{AddInName}";
                using (RegistryKey key = software.OpenSubKey(path))
                {
                    if (key == null) return string.Empty;
                    return key.GetValue("Manifest") as string;
                }
            }
        }

        private static string ReadRegistry()
        {
            var prefixes = new[] { "file:///", @"file:\\\", @"file://", @"file:\\", @"file:/", @"file:\" };
            //获取查找到的app路径
            string path = ReadPath();


            if (string.IsNullOrWhiteSpace(path)) return string.Empty;

            string installedPath = string.Empty;
            if (!string.IsNullOrWhiteSpace(path))
            {
                // '|' is an invalid path character that would make GetDirectoryName throw, so it
                // is replaced first; only the directory part of the manifest path is kept.
                installedPath = Path.GetDirectoryName(path.Replace('|', '_'));
                foreach (string prefix in prefixes)
                {
                    if (installedPath.StartsWith(prefix))
                    {
                        installedPath = installedPath.Substring(prefix.Length);
                    }
                }
            }

            return installedPath;
        }

        /// <summary>
        /// Opens the Uninstall key for writing, and CreateSubKey makes an AddInName subkey if none
        /// exists, so reading has the side effect of creating it. A missing LastUpdateCheckDate
        /// defaults to today's yyyyMMdd string; an unparsable or non-string value also yields
        /// DateTime.Now.
        /// </summary>
        public static DateTime GetInstallTime()
        {
            string path = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
            using (RegistryKey software = Registry.CurrentUser.OpenSubKey(path, true))
            {
                if (software == null) return DateTime.Now;
                using (RegistryKey key = software.CreateSubKey(AddInName, true))
                {
                    string installTimeString = key.GetValue("LastUpdateCheckDate", DateTime.Now.ToString("yyyyMMdd")) as string;
                    // The parsed date always has a time of 00:00.
                    if (DateTime.TryParseExact(installTimeString, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                    {
                        return date;
                    }
                    else return DateTime.Now;
                }
            }
        }

        public static bool IsLastUpdateCheckDateOutdate()
        {
            var installTime = GetInstallTime();


            // A stored day D turns this true at any moment after midnight at the start of day D+7.
            // When nothing is stored the date is today, so the result is false.
            return DateTime.Now > installTime + TimeSpan.FromDays(7);
        }

        internal static string GetChannel()
        {
            using (RegistryKey software = Registry.CurrentUser)
            {
                string path = string.Empty;
                path = $@"software\microsoft\office\powerpoint\addins\{AddInName}";
                using (RegistryKey key = software.OpenSubKey(path))
                {
                    if (key == null) return string.Empty;
                    // A missing Channel value gives "dorlatra", but a missing key gives an empty
                    // string.
                    return key.GetValue("Channel", "dorlatra") as string;
                }
            }
        }

        internal static string GetChannelDisplayName()
        {
            using (RegistryKey software = Registry.CurrentUser)
            {
                string path = string.Empty;
                path = $@"software\microsoft\office\powerpoint\addins\{AddInName}";
                using (RegistryKey key = software.OpenSubKey(path))
                {
                    if (key == null) return string.Empty;
                    // A missing ChannelDisplayName falls back to AddInName, while a missing key
                    // gives an empty string.
                    return key.GetValue("ChannelDisplayName", AddInName) as string;
                }
            }
        }
    }
}
