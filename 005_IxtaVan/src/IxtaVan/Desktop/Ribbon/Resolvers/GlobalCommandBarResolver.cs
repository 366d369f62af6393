/*
 * Builds the full list of ribbon tabs. The built-in tab is stored first. Then the plugin folders
 * named by the provider are scanned, their DLLs are loaded, and the entry-point assemblies are
 * composed with System.Composition to find exported plugins. Plugin tabs are stored in a first
 * pass, and their weak tabs are merged into stored tabs in a second pass, so a weak tab can target
 * a tab from any plugin regardless of load order. AssemblyLoadContext carries the paths, keyed by
 * file name, from the scan to the load step.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using System.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using IxtaVan.Core;
using IxtaVan.Core.Plugin;
using IxtaVan.Core.Plugin.Commands;
using IxtaVan.Desktop.Ribbon.Plugin;
using IxtaVan.Desktop.Ribbon.Resolvers.GlobalCommandBarResolverImpls;
using Newtonsoft.Json;
using PluginTabs;
using RibbonCommandTabs;
using ContainerConfiguration = System.Composition.Hosting.ContainerConfiguration;

namespace IxtaVan.Desktop.Ribbon.Resolvers;

public class GlobalCommandBarResolver
{
    /// <summary>
    /// Set to the exported plugins during composition; stays null until ResolveTabs has reached
    /// MEFBuild.
    /// </summary>
    public IEnumerable<IPlugin> Plugins;

    /// <returns>
    /// [0]为内置的, index大于0 为外部插件
    /// </returns>
    public IEnumerable<ICommandTab> ResolveTabs(BaseAddInProvider provider)
    {
        var tabContainer = new CommandTabRegistry();

        // Only the first tab from PluginTabLoader is taken, which is why index 0 of the result is
        // the built-in tab.
        var builtinTab = PluginTabLoader.GetCommandTabs().First();
        // 先添加内置的按钮组
        tabContainer.StoreTab(builtinTab);

        var configuration = new ContainerConfiguration();

        string[] pathList = provider.GetAssemblyPathList();
        var load = GetAssembies(pathList);
        var assemblyList = load.AllAssemblies.Values.OfType<string>();
        var entryPoints = load.EntryPoints.Values.OfType<string>();


        // Dependency DLLs are loaded by exact path before any entry point. The returned assemblies
        // are not kept and are not given to the composition configuration.
        foreach (var assemblyPath in assemblyList)
        {
            Assembly.LoadFile(assemblyPath);
        }

        // Only entry-point assemblies become composition parts. When none are found the
        // configuration stays empty and MEFBuild yields no plugins.
        if (entryPoints.Count() != 0)
            configuration = configuration.WithAssemblies(entryPoints.Select(i => Assembly.LoadFrom(i)));

        // A composition or plugin failure is logged and swallowed. Tabs stored before the failure,
        // including the built-in one, are still returned.
        try
        {
            MEFBuild(tabContainer, configuration);
        }
        catch (Exception ex)
        {
            Logger.Error($"GlobalCommandBarResolver.ResolveTabs: {ex.Message}");
        }

        return tabContainer.GetTabs();
    }

    private void MEFBuild(CommandTabRegistry tabContainer, ContainerConfiguration configuration)
    {
        using (var container = configuration.CreateContainer())
        {
            // Only IPlugin exports registered under this contract name are taken.
            var plugins = container.GetExports<IPlugin>("DorlatraContract");

            this.Plugins = plugins;

            // First pass: every tab of every plugin is stored, so all tabs exist before any weak
            // tab looks one up by ID.
            foreach (var item in plugins)
            {
                Logger.Info($"GlobalCommandBarResolver.MEFBuild: load plugin {item.Name} {item.Version} {item.ComponentId}");
                var b = item.GetBar();
                // A plugin whose bar is null contributes nothing and is skipped in both passes.
                if (b == null)
                {
                    continue;
                }

                var tabs = b.Tabs;
                foreach (var commandTab in tabs)
                {
                    tabContainer.StoreTab(commandTab);
                }
            }

            // Second pass: GetBar is called again for each plugin, and the weak tabs hanging off
            // its tabs are merged into the stored tabs.
            foreach (var item in plugins)
            {
                var b = item.GetBar();
                if (b == null)
                {
                    continue;
                }

                var tabs = b.Tabs;
                InjectWeak(tabContainer, tabs);
            }
        }
    }

    private static void InjectWeak(CommandTabRegistry tabContainer, IList<ICommandTab> tabs)
    {
        foreach (ICommandTab tab in tabs)
        {
            var weakTabs = tab.WeakTabs;
            if (weakTabs == null)
                continue;

            InjectWeakTabs(tabContainer, weakTabs);
        }
    }

    private static void InjectWeakTabs(CommandTabRegistry tabContainer, IList<IWeakTab> weakTabs)
    {
        foreach (var weakTab in weakTabs)
        {
            // A weak tab names its target tab by ID. When the registry returns null for that ID,
            // all of the weak tab's groups are dropped.
            var mytab = tabContainer.GetOrCreateGroups(weakTab.ID);
            if (mytab == null)
                continue;

            var groups = weakTab.Groups;
            foreach (var group in groups)
            {
                // Every group is merged into the target tab. Groups that also implement IExtraInfo
                // get a display name and ordering index, but only when the name is not blank.
                mytab.MergeGroup(group);

                if (!(group is IExtraInfo))
                    continue;

                var extra = group as IExtraInfo;

                var name = extra.Name;
                var index = extra.Index;


                if (!string.IsNullOrWhiteSpace(name))
                {
                    mytab.SetName(group.ID, name);
                    mytab.AddGroupIndex(group.ID, index);
                }
            }
        }
    }

    /// <summary>
    /// Collects entry-point and dependency paths, keyed by file name, for each folder that exists
    /// and skips the rest. A null list (the provider could not read the add-in list) gives an empty
    /// context.
    /// </summary>
    public AssemblyLoadContext GetAssembies(IEnumerable<string> pathList)
    {
        var loadContext = new AssemblyLoadContext();
        if (pathList == null)
            return loadContext;

        foreach (var path in pathList)
        {
            if (!Directory.Exists(path))
                continue;
            LoadAssemblyFiles(loadContext, path);
        }

        return loadContext;
    }

    private static void LoadAssemblyFiles(AssemblyLoadContext loadContext, string path)
    {
        // A folder with component.json names its entry point explicitly; a folder without it must
        // hold exactly one eligible DLL.
        string componentConfigPath = Path.Combine(path, "component.json");
        // 有插件配置文件
        if (File.Exists(componentConfigPath))
        {
            var componentConfig = JsonConvert.DeserializeObject<ComponentConfigJson>(File.ReadAllText(componentConfigPath));
            if (componentConfig == null || componentConfig.Component == null || componentConfig.Component.EntryPoint == null)
            {
                Logger.Error($"GlobalCommandBarResolver.LoadAssemblyFiles: path {path} componentConfig 解析失败");
                return;
            }

            // EntryPoint is relative to the folder. For example, folder plugins/A with entry
            // Foo.dll gives plugins/A/Foo.dll.
            string entryPointPath = Path.Combine(path, componentConfig.Component.EntryPoint);

            if (!File.Exists(entryPointPath))
            {
                Logger.Error($"GlobalCommandBarResolver.LoadAssemblyFiles: entryPoint {entryPointPath} 文件无法找到");
                return;
            }

            string entryPointFileName = Path.GetFileName(entryPointPath);

            // The entry point is skipped when an earlier folder already listed a dependency with
            // the same file name. File names, not full paths, decide duplicates across folders.
            if (!loadContext.AllAssemblies.ContainsKey(entryPointFileName) && !loadContext.EntryPoints.ContainsKey(entryPointFileName))
                loadContext.EntryPoints.Add(entryPointFileName, entryPointPath);


            // AnIm开头的为自己的框架的dll文件, 默认忽略
            var allDllFiles = Directory.GetFiles(path, "*.dll")
                .Where(i => !Path.GetFileName(i).StartsWith("AnIm")).ToArray();

            // Example: Foo.dll as entry plus Bar.dll and AnImCore.dll gives EntryPoints {Foo.dll}
            // and AllAssemblies {Foo.dll, Bar.dll}. The entry point lands in both maps, and the
            // first folder's path wins for a repeated name.
            foreach (string dllFile in allDllFiles)
            {
                string dllFileName = Path.GetFileName(dllFile);
                if (!loadContext.AllAssemblies.ContainsKey(dllFileName))
                    loadContext.AllAssemblies.Add(dllFileName, dllFile);
            }
        }
        else
        {
            string[] dllfiles = Directory.GetFiles(path, "*.dll")
                .Where(i => !Path.GetFileName(i).StartsWith("AnIm")).ToArray();

            // Zero DLLs and several DLLs both fall into the else branch, which logs and skips the
            // folder. A single DLL here goes only into EntryPoints, never into AllAssemblies.
            if (dllfiles.Length == 1)
            {
                string entryPointPath = Path.Combine(path, dllfiles[0]);
                string entryPointFileName = Path.GetFileName(entryPointPath);

                if (!loadContext.AllAssemblies.ContainsKey(entryPointFileName) && !loadContext.EntryPoints.ContainsKey(entryPointFileName))
                    loadContext.EntryPoints.Add(entryPointFileName, entryPointPath);
            }
            else
            {
                Logger.Error("GlobalCommandBarResolver.LoadAssemblyFiles: 存在多个程序集，无法确定入口");
            }
        }
    }
}
