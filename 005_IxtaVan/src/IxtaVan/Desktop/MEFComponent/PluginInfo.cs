/*
 * What the add-in registry says about one installed component: each component has a numbered key
 * under HKCU\Software\DORLATRA\Packs holding its folder (Path) and whether it is switched off
 * (Disabled). IComponentManageService hands the list to plugins.
 */
using Microsoft.Win32;

namespace IxtaVan.MEFComponent
{
    public class PluginInfo
    {
        public const string PacksKey = "Software\\DORLATRA\\Packs";

        public string Name { get; set; }

        public string Path { get; set; }

        public bool Disabled { get; set; }

        /// <summary>
        /// Reads the component under the given numbered key; null when the key or its path is
        /// missing.
        /// </summary>
        public static PluginInfo GetPluginInfo(string addinKeyName)
        {
            if (string.IsNullOrWhiteSpace(addinKeyName)) return null;
            using RegistryKey key = Registry.CurrentUser.OpenSubKey(PacksKey + "\\" + addinKeyName);
            if (key == null) return null;
            var path = key.GetValue("Path") as string;
            if (string.IsNullOrWhiteSpace(path)) return null;
            var disabled = key.GetValue("Disabled");
            return new PluginInfo
            {
                Name = addinKeyName,
                Path = path,
                Disabled = disabled != null && disabled.ToString() is "1" or "True" or "true",
            };
        }
    }

    public interface IComponentManageService
    {
        PluginInfo[] GetPluginInfos();
    }
}
