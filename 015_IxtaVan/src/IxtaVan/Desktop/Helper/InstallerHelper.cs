/*
 * Reads the add-in's registration from the current user's registry: the install folder derived
 * from the PowerPoint add-in Manifest value, the Channel and ChannelDisplayName values under the
 * same key, and a last-update-check date under the Uninstall key. The readers return an empty
 * string when the add-in key is missing. The date reader falls back to today, and
 * IsLastUpdateCheckDateOutdate compares that date against a seven-day window.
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

        public static string InstalledPath
        {
            get
            {
                return GetInstalledPath();
            }
        }

        private static string GetManifestUri()
        {

            using (RegistryKey key = Registry.CurrentUser)
            {
                string str_Key = string.Empty;

                {
                    str_Key = "software\\microsoft\\office\\powerpoint\\addins\\" + AddInName;

                }
                using (RegistryKey itemkey = key.OpenSubKey(str_Key))
                {
                    if (itemkey == null) return string.Empty;
                    return itemkey.GetValue("Manifest") as string;
                }
            }
        }

        private static string GetInstalledPath()
        {
            string[] fileFlags = ["file:///", "file:\\\\\\", "file://", "file:\\\\", "file:/", "file:\\"];
            var manifestUri = GetManifestUri();
            if (string.IsNullOrWhiteSpace(manifestUri)) { return string.Empty; }

            var installedPath = string.Empty;    // 应用安装路径
            if (!string.IsNullOrWhiteSpace(manifestUri))
            {
                // '|' is not a legal path character, so it is replaced before
                // Path.GetDirectoryName, which then drops the manifest file name.
                installedPath = Path.GetDirectoryName(manifestUri.Replace('|', '_'));    // VSTO外置清单文件

                // Tries each prefix form, longest first, so the whole prefix is removed; e.g.
                // 'file:\\\C:\Apps' loses 'file:\\\', and the remaining 'C:\Apps' matches no
                // shorter flag.
                foreach (var flag in fileFlags)
                {
                    if (installedPath.StartsWith(flag))
                    {
                        installedPath = installedPath.Substring(flag.Length);
                    }
                }
            }
            return installedPath;
        }

        public static DateTime GetInstallTime()
        {
            var uninstallKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
            // Opens the Uninstall key writable so CreateSubKey can create the add-in entry when it
            // is absent; a missing value defaults to today's date in yyyyMMdd form.
            using (var uninstallKey = Registry.CurrentUser.OpenSubKey(uninstallKeyPath, true))
            using (var dorlatraKey = uninstallKey.CreateSubKey(InstallerHelper.AddInName, true))
            {
                // 用户上次检查更新的日期
                var lastCheckTimeText = dorlatraKey.GetValue("LastUpdateCheckDate", DateTime.Now.ToString("yyyyMMdd")) as string;

                if (DateTime.TryParseExact(lastCheckTimeText, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return d;

                return DateTime.Now;
            }
        }

        public static bool IsLastUpdateCheckDateOutdate()
        {
            var now = GetInstallTime();
            // True only once more than seven days have passed since the stored date; with no
            // stored value the date is today, so the result is false.
            return DateTime.Now > (now + TimeSpan.FromDays(7));
        }

        internal static string ReadChannel()
        {

            using (RegistryKey key = Registry.CurrentUser)
            {
                string str_Key = string.Empty;

                {
                    str_Key = "software\\microsoft\\office\\powerpoint\\addins\\" + AddInName;

                }
                using (RegistryKey itemkey = key.OpenSubKey(str_Key))
                {
                    if (itemkey == null) return string.Empty;
                    // A missing key gives an empty string, while a present key without a Channel
                    // value gives the default channel text.
                    return itemkey.GetValue("Channel", "dorlatra") as string;
                }
            }
        }

        internal static string ReadChannelDisplayName()
        {

            using (RegistryKey key = Registry.CurrentUser)
            {
                string str_Key = string.Empty;

                {
                    str_Key = "software\\microsoft\\office\\powerpoint\\addins\\" + AddInName;

                }
                using (RegistryKey itemkey = key.OpenSubKey(str_Key))
                {
                    if (itemkey == null) return string.Empty;
                    return itemkey.GetValue("ChannelDisplayName", AddInName) as string;
                }
            }
        }
    }
}
