/*
 * Tells plugins about their environment and the host. At construction it gets add-in paths from
 * RegisterAddInProvider and reads a PluginInfo for each one. It then indexes every DLL under each
 * plugin folder by file name, so GetPath can map an assembly name to the plugin root that holds
 * it. The other members read command bar icons, host version fields, installer channel data and
 * the supported core version list on demand.
 */
using IxtaVan.Core.Services;
using IxtaVan.Desktop;
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.Ribbon.Resolvers;
using IxtaVan.Desktop.Ribbon.Resolvers.GlobalCommandBarResolverImpls;
using IxtaVan.VersionInfo.Shared;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxtaVan.MEFComponent;
using IxtaVan.Core.Plugin.Commands;

namespace PluginEnvironment
{
    class PluginEnvironmentService : IComponentEnvService
    {
        /// <summary>
        /// Keyed by the add-in path that the provider returns.
        /// </summary>
        Dictionary<string,PluginInfo> _pluginInfos;
        /// <summary>
        /// Maps a DLL file name without its extension to the root folder of the plugin containing
        /// it, not to the DLL's own subfolder.
        /// </summary>
        Dictionary<string, string> _assemblyName2Path;
        public PluginEnvironmentService()
        {
            // InserveInfo must run first, because SetAssemblyPaths reads the dictionary it fills.
            InserveInfo();
            SetAssemblyPaths(_pluginInfos.Values);
        }

        #region private methods
        private void InserveInfo()
        {
            _pluginInfos = new Dictionary<string, PluginInfo>();
            
            RegisterAddInProvider addInProvider = new RegisterAddInProvider();

            var addIns = addInProvider.GetAddIns();
            // A null list leaves the dictionary empty, so no assembly paths are indexed.
            if (addIns == null) return;

            foreach (var neibuPath in addIns)
            {
                var pluginInfo = PluginInfo.GetPluginInfo(neibuPath);
                if (pluginInfo == null)
                {
                    continue;
                }

                // Dictionary.Add throws ArgumentException if the provider returns the same path
                // twice.
                _pluginInfos.Add(neibuPath, pluginInfo);
            }
        }
        /// <summary>
        /// 同一个组件集内的组件互相调用
        /// </summary>
        /// <returns></returns>
        private void SetAssemblyPaths(IEnumerable<PluginInfo> pluginInfos)
        {
            _assemblyName2Path = new Dictionary<string, string>();
            foreach (var pluginInfo in pluginInfos)
            {
                string root = pluginInfo.Path;
                if (!Directory.Exists(root))
                {
                    continue;
                }

                // The search includes subfolders; for example, a plugin rooted at R that contains
                // R\lib\Foo.dll maps Foo to R.
                var files = Directory.GetFiles(root, "*.dll", SearchOption.AllDirectories);
                foreach (var file in files)
                {
                    var fileName = Path.GetFileNameWithoutExtension(file);
                    // The first plugin containing a name keeps it, and later plugins with a DLL of
                    // the same name do not override it; matching is case-sensitive with the
                    // default comparer.
                    if (_assemblyName2Path.ContainsKey(fileName))
                    {
                        continue;
                    }

                    _assemblyName2Path[fileName] = root;
                }
            }
        }

        #endregion

        #region 接口实现

        public string GetPath(string assName)
        {
            if (_assemblyName2Path.TryGetValue(assName,out string path))
            {
                return path;
            }
            // An unknown assembly name gives null rather than an exception.
            return null;
        }

        public string GetCommandImage(string commandLable)
        {
            var item = AnImDomain.Instance.CommandBar.GetItemByLabel(commandLable);
            // Returns an empty string when no command bar item has that label.
            if (item == null) return string.Empty;
            return item.IconPath;
        }

        public string GetCurrentHostDevVersion()
        {
            return AnImDomain.Instance.Version;
        }

        public string GetCurrentHostPublishVersion()
        {
            return AnImDomain.Instance.PublishVersion;
        }

        public string GetCurrentChannel()
        {
            // The channel is lowercased, while the display name below is returned unchanged.
            return InstallerHelper.GetChannel().ToLower();
        }

        public string GetCurrentChannelDisplayName()
        {
            return InstallerHelper.GetChannelDisplayName();
        }

        public string GetCurrentChannelIconPath()
        {
            return Path.Combine(InstallerHelper.InstalledPath, "Icons", "channelIcon.png");
        }
        public void TryUpdateCurrentHostVersion(string key, string value)
        {
            // Only this exact key marks the host as updated and stores the value as the latest
            // version; any other key is ignored.
            if (key == "IxtaVan.AboutMefanbaldaidaidaidaidaisuki")
            {
                AnImDomain.Instance.updated = true;
                AnImDomain.Instance.latestVersion = value;
                return;
            }
        }

        /// <summary>
        /// 某一个版本是否支持，由宿主确认
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool CheckSupportVersion(string version)
        {
            // Requires an exact string match in the supported list; no version-range comparison is
            // done.
            return DorlatraVersion.SupportCoreVersions.Contains(version);
        }
        #endregion
    }
}
