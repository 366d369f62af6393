/*
 * The local component registry. A component's package (a zip, "<id>.comp") is downloaded to
 * %AppData%/DORLATRA/comps and unpacked into comps/<id>. Installed components and their on/off state
 * are recorded in %AppData%/DORLATRA/compconfig.xml (LocalComponentInfoList); on Windows each record
 * is also written to HKCU\Software\DORLATRA\Packs\<id> (Path, Name, Description, Disabled), which the
 * add-in reads to load the enabled components. Whether the server holds a download address for a
 * component is remembered for the life of the process.
 */
using IxtaVan.InstallCore.Shared;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace IxtaVan.MEFComponent
{
    public static class CompHelper
    {
        private const string PacksKey = "Software\\DORLATRA\\Packs";

        private static readonly object _lock = new object();

        private static readonly ConcurrentDictionary<int, bool> _hasDownloadUri = new ConcurrentDictionary<int, bool>();

        private static string PackageDir
            => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DORLATRA");

        private static string CompsDir => Path.Combine(PackageDir, "comps");

        private static string ConfigPath => Path.Combine(PackageDir, "compconfig.xml");

        public static string GetLocalInstallCompDir(string id) => Path.Combine(CompsDir, id);

        /// <summary>
        /// Where the package of a component is downloaded to (and kept as a cache).
        /// </summary>
        public static string GetLocalInstallCompName(string id) => Path.Combine(CompsDir, id + ".comp");

        public static bool HasCache(string id) => File.Exists(GetLocalInstallCompName(id));

        public static bool HasInstalled(string id)
            => Find(Load(), id) != null && Directory.Exists(GetLocalInstallCompDir(id));

        /// <summary>
        /// True when the component is not installed or is switched off.
        /// </summary>
        public static bool GetDisable(string id)
        {
            var info = Find(Load(), id);
            return info == null || !info.IsEnable || !Directory.Exists(GetLocalInstallCompDir(id));
        }

        /// <summary>
        /// Unpacks the package into the component's folder and records it, switched on.
        /// </summary>
        public static void Install(string file, string id, string name, string description)
        {
            string dir = GetLocalInstallCompDir(id);
            Directory.CreateDirectory(dir);
            ZipFile.ExtractToDirectory(file, dir, true);
            Update(id, info =>
            {
                info.Name = name;
                info.IsEnable = true;
            }, true);
            WritePack(id, key =>
            {
                key.SetValue("Path", dir);
                key.SetValue("Name", name ?? string.Empty);
                key.SetValue("Description", description ?? string.Empty);
                key.SetValue("Disabled", "0");
            });
        }

        public static void SetEnable(string id) => SetState(id, true);

        public static void SetDisable(string id) => SetState(id, false);

        public static void DisableAll()
        {
            foreach (var info in Load().Items.ToArray())
                SetDisable(info.Id.ToString());
        }

        /// <summary>
        /// Removes the component: its record, its folder and its cached package.
        /// </summary>
        public static void UninstallKey(string id)
        {
            lock (_lock)
            {
                var list = Load();
                list.Items = list.Items.Where(i => i.Id.ToString() != id).ToArray();
                Save(list);
            }
            if (OperatingSystem.IsWindows())
            {
                using var packs = Registry.CurrentUser.OpenSubKey(PacksKey, true);
                packs?.DeleteSubKeyTree(id, false);
            }
            if (Directory.Exists(GetLocalInstallCompDir(id)))
                Directory.Delete(GetLocalInstallCompDir(id), true);
            if (HasCache(id))
                File.Delete(GetLocalInstallCompName(id));
        }

        public static void UninstallAll()
        {
            foreach (var info in Load().Items.ToArray())
                UninstallKey(info.Id.ToString());
        }

        public static void SetHasDownloadUri(string id, bool hasDownloadUri)
        {
            if (int.TryParse(id, out int n))
                SetHasDownloadUri(n, hasDownloadUri);
        }

        public static void SetHasDownloadUri(int id, bool hasDownloadUri) => _hasDownloadUri[id] = hasDownloadUri;

        /// <summary>
        /// Whether an answer about the download address is remembered for this component.
        /// </summary>
        public static bool ExistDownloadUri(int id) => _hasDownloadUri.ContainsKey(id);

        public static bool HasDownloadUri(int id) => _hasDownloadUri.TryGetValue(id, out bool has) && has;

        private static void SetState(string id, bool enable)
        {
            // Only an installed component can be switched; an unknown id changes nothing.
            if (!Update(id, info => info.IsEnable = enable, false))
                return;
            WritePack(id, key => key.SetValue("Disabled", enable ? "0" : "1"));
        }

        private static LocalComponentInfo Find(LocalComponentInfoList list, string id)
            => list.Items.FirstOrDefault(i => i.Id.ToString() == id);

        private static bool Update(string id, Action<LocalComponentInfo> change, bool create)
        {
            lock (_lock)
            {
                var list = Load();
                var info = Find(list, id);
                if (info == null)
                {
                    if (!create || !int.TryParse(id, out int n))
                        return false;
                    info = new LocalComponentInfo { Id = n };
                    list.Items = list.Items.Append(info).ToArray();
                }
                change(info);
                Save(list);
                return true;
            }
        }

        private static LocalComponentInfoList Load()
            => File.Exists(ConfigPath) ? LocalComponentInfoList.Load(ConfigPath) : new LocalComponentInfoList();

        private static void Save(LocalComponentInfoList list)
        {
            Directory.CreateDirectory(PackageDir);
            list.Save(ConfigPath);
        }

        private static void WritePack(string id, Action<RegistryKey> write)
        {
            if (!OperatingSystem.IsWindows())
                return;
            using var key = Registry.CurrentUser.CreateSubKey(PacksKey + "\\" + id, true);
            write(key);
        }
    }
}
