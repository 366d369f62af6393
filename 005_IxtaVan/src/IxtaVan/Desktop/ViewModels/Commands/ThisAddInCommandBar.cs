/*
 * Collects toolbar tabs and plugins from a global resolver, loads each plugin type once, and
 * builds a map from every command ID to the plugin that owns it. Lookups walk Tabs by tab ID, then
 * group ID, then a recursive command search, so a three-part "tab.group.command" code can be
 * turned into a display name, checked or executed. LoadPlugins must run before any lookup because
 * it fills Tabs. The map it returns is used for owner logging only after it is passed back through
 * SetPluginItemNameMap.
 */
using IxtaVan.Core;
using IxtaVan.Core.Plugin;
using IxtaVan.Core.Plugin.Commands;
using IxtaVan.Desktop.Ribbon;
using IxtaVan.Desktop.Ribbon.Resolvers;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.Ribbon.Resolvers.GlobalCommandBarResolverImpls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Desktop.ViewModels.Commands
{
    public class ThisAddInCommandBar : ICommandBar
    {
        public void SetPluginItemNameMap(PluginItemNameMap pluginItemNameMap)
        {
            _pluginItemNameMap = pluginItemNameMap;
        }

        /// <summary>
        /// Static, so it is shared by every instance: a plugin type loaded once is skipped by later
        /// LoadPlugins calls, which then neither load it again nor add its mappings.
        /// </summary>
        private static Dictionary<Type, IPlugin> _pluginTypeMap = new Dictionary<Type, IPlugin>();

        /// <summary>
        /// Read only by TryGetOwnerPlugin; it starts empty, so each command reports its own ID as
        /// owner until a map is set.
        /// </summary>
        private PluginItemNameMap _pluginItemNameMap = new PluginItemNameMap();

        private IList<ICommandTab> _tabs;
        public IList<ICommandTab> Tabs
        {
            get{
                return _tabs;
            }
            private set{
                _tabs = value;
            }
        }

        /// <summary>
        /// Plugin mappings are written before the Tabs pass, and both passes skip existing keys, so
        /// a plugin keeps the commands it claims and only unclaimed commands map to themselves. For
        /// example, plugin ComponentId "Fx" owning "Blur" plus "Undo" found only in Tabs gives Blur
        /// to Fx and Undo to Undo.
        /// </summary>
        public PluginItemNameMap LoadPlugins(IHost host)
        {
            var resolver = new GlobalCommandBarResolver();
            var impl = new RegisterAddInProvider();
            Tabs = resolver.ResolveTabs(impl).ToList();

            var pluginItemNameMap = new PluginItemNameMap();
            // 1. 构建 pluginItemNameMap
            if (resolver.Plugins is not null)
            {
                foreach (var plugin in resolver.Plugins)
                {
                    var type = plugin.GetType();
                    // 保留“加载期”的同类型去重（按类型）
                    if (_pluginTypeMap.ContainsKey(type)) continue;

                    // Loading comes before mapping, so GetBar sees the plugin after it has
                    // received the host.
                    plugin.Load(host);

                    // 用 Plugin 的稳定 ComponentId 写入映射
                    EnsurePluginMappingsFor(pluginItemNameMap, plugin);

                    _pluginTypeMap.Add(type, plugin);
                }
            }

            // 2. 补充 Tabs 中命令的自身映射
            foreach (var item in Tabs)
            {
                BuildMap(pluginItemNameMap, item.Groups);
            }
            return pluginItemNameMap;
        }

        private void EnsurePluginMappingsFor(PluginItemNameMap map, IPlugin plugin)
        {
            // ComponentId is preferred, then Name; when both are blank the plugin is still loaded
            // and recorded by type but claims no commands.
            var stableId = plugin.ComponentId;
            if (string.IsNullOrWhiteSpace(stableId)) stableId = plugin.Name; // 兜底
            if (string.IsNullOrWhiteSpace(stableId)) return;

            var bar = plugin.GetBar();
            if (bar is null) return;

            foreach (var tab in bar.Tabs)
            {
                // 直接定义的 Group
                MapGroups(map, stableId, tab.Groups);

                // 通过 WeakTab 引入的 Group 命令
                if (tab.WeakTabs is null) continue;
                // Groups pulled in through weak tabs are attributed to the plugin whose tab lists
                // them.
                foreach (var weak in tab.WeakTabs)
                {
                    MapGroups(map, stableId, weak.Groups);
                }
            }
        }

        /// <summary>
        /// Maps each top-level command and its direct children to themselves, one level deep; blank
        /// top-level IDs are skipped and existing keys are never overwritten.
        /// </summary>
        private static void BuildMap(PluginItemNameMap pluginItemNameMap, System.Collections.Generic.IEnumerable<IGroup> groups)
        {
            if (groups is null) return;
            foreach (var group in groups)
            {
                if (group.Items is null) continue;
                foreach (var commandItem in group.Items)
                {
                    var id = commandItem.ID;
                    if (string.IsNullOrWhiteSpace(id)) continue;
                    if (pluginItemNameMap.ContainsKey(id))
                    {
                        continue;
                    }

                    pluginItemNameMap.Add(id, id);

                    if (commandItem.Children == null)
                    {
                        continue;
                    }

                    foreach (var child in commandItem.Children)
                    {
                        var childId = child.ID;
                        if (pluginItemNameMap.ContainsKey(childId))
                        {
                            continue;
                        }

                        pluginItemNameMap.Add(childId, childId);
                    }
                }
            }
        }

        /// <summary>
        /// The first plugin to claim a code keeps it, so load order decides ownership of a shared
        /// ID; only direct children are mapped, not deeper descendants.
        /// </summary>
        private static void MapGroups(PluginItemNameMap map, string stableId, IEnumerable<IGroup> groups)
        { //把所有Code都映射到所属插件
            if (groups is null) return;
            foreach (var group in groups)
            {
                if (group.Items is null) continue;

                foreach (var ci in group.Items)
                {
                    var code = ci.ID;
                    if (string.IsNullOrWhiteSpace(code)) continue;

                    // 优先保留首个映射
                    if (map.ContainsKey(code))
                    {
                        continue;
                    }

                    map.Add(code, stableId);

                    if (ci.Children == null)
                    {
                        continue;
                    }

                    foreach (var child in ci.Children)
                    {
                        var childCode = child.ID;

                        if (map.ContainsKey(childCode))
                        {
                            continue;
                        }

                        map.Add(childCode, stableId);
                    }
                }
            }
        }


        /// <summary>
        /// Tries the group's top-level items in order and returns the first hit of the depth-first
        /// search below.
        /// </summary>
        private ICommandItem? FindForCommend( ICommandGroup group, string name)
        {
            if (group.Items is null) return null;
            foreach (var item in group.Items)
            {
                var result = FindForCommend(item, name);
                if (result != null) return result;
            }
            return null;
        }

        /// <summary>
        /// Matches on ID, not display name, and recurses through Children at any depth, deeper than
        /// the ownership maps reach.
        /// </summary>
        private ICommandItem? FindForCommend( ICommandItem item, string name)
        {
            if (item is null) return null;
            if (item.ID == name) return item;
            if (item.Children == null) return null;
            foreach (var child in item.Children)
            {
                var result = FindForCommend(child, name);
                if (result != null) return result;
            }
            return null;
        }

        /// <summary>
        /// Tab, group and command are looked up in that order; each miss logs a warning and returns
        /// false, and IDs must match exactly.
        /// </summary>
        public bool ExecuteCommand(string tabName, string groupName, string commandName)
        {
            var tab = Tabs.FirstOrDefault(t => t.ID == tabName);
            if (tab == null)
            {
                Logger.Warn($"ThisAddInCommandBar.ExecuteCommand: 无法找到 TabName: {tabName}");
                return false;
            }
            var group = tab.Groups.FirstOrDefault(g => g.ID == groupName);
            if (group == null)
            {
                Logger.Warn($"ThisAddInCommandBar.ExecuteCommand: 无法找到 groupName: {groupName}");
                return false;
            }
            var command = this.FindForCommend(group, commandName);
            if (command == null)
            {
                Logger.Warn($"ThisAddInCommandBar.ExecuteCommand: 无法找到 commandName: {commandName}");
                return false;
            }
            try
            {
                var owner = TryGetOwnerPlugin(command);
                Logger.Info($"ThisAddInCommandBar.ExecuteCommand: id {command.ID} pluginId {owner}");
                command.Invoke();
                return true;
            }
            catch (Exception ex)
            {
                // An exception from the command is shown to the user by its message and becomes
                // false instead of propagating.
                WindowService.SendError(ex.Message);
                return false;
            }
           
        }

        /// <summary>
        /// Falls back to the command ID when the map has no entry.
        /// </summary>
        private string TryGetOwnerPlugin(ICommandItem command)
        {
            if (_pluginItemNameMap.TryGetValue(command.ID, out var owner))
            {
                return owner;
            }

            return command.ID;
        }

        public string? GetButtonName(string functionCode)
        {
            if (string.IsNullOrWhiteSpace(functionCode)) return null;

            // Exactly three parts are needed: "Main.Edit.Cut" resolves, "Main.Edit" or
            // "Main.Edit.Cut.All" returns null, and "Main..Cut" splits but fails on the empty
            // group ID.
            var parts = functionCode.Split('.');
            if (parts.Length != 3) return null;

            var bar = AnImDomain.Instance.CommandBar;
            var tabName = parts[0];
            var groupName = parts[1];
            var commandName = parts[2];

            var tab = Tabs.FirstOrDefault(t => t.ID == tabName);
            if (tab == null)
            {
                return null;
            }

            var group = tab.Groups.FirstOrDefault(g => g.ID == groupName);
            if (group == null)
            {
                return null;
            }

            var command = this.FindForCommend(group, commandName);
            if (command == null)
            {
                return null;
            }

            return command.Name;
        }

        /// <summary>
        /// Searches by display name and returns the first match in tab, group, item order, checking
        /// only direct children; the code is built from IDs, so it feeds GetButtonName, ExecuteCode
        /// and IsGetButtonCodeValid as long as no ID contains a dot.
        /// </summary>
        public string? GetButtonCode(string functionName)
        {
            if (string.IsNullOrWhiteSpace(functionName)) return null;
            foreach (var tab in Tabs)
            {
                foreach (var group in tab.Groups)
                {
                    if (group.Items is null) continue;
                    foreach (var command in group.Items)
                    {
                        if (command.Name == functionName) return $"{tab.ID}.{group.ID}.{command.ID}";
                        if (command.Children is null) continue;
                        foreach (var child in command.Children)
                        {
                            if (child.Name == functionName) return $"{tab.ID}.{group.ID}.{child.ID}";
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Malformed codes are ignored, and ExecuteCommand's result is not returned.
        /// </summary>
        public void ExecuteCode(string functionCode)
        {
            if (string.IsNullOrWhiteSpace(functionCode)) return;

            var parts = functionCode.Split('.');
            if (parts.Length != 3) return;

            var tabName = parts[0];
            var groupName = parts[1];
            var commandName = parts[2];
            this.ExecuteCommand(tabName, groupName, commandName);

        }

        /// <summary>
        /// Same tab, group and recursive command lookup as GetButtonName, reporting only whether it
        /// succeeds and invoking nothing.
        /// </summary>
        public bool IsGetButtonCodeValid(string functionCode)
        {
            if (string.IsNullOrWhiteSpace(functionCode)) return false;
            var parts = functionCode.Split('.');
            if (parts.Length != 3) return false;
            var bar = AnImDomain.Instance.CommandBar;
            var tabName = parts[0];
            var groupName = parts[1];
            var commandName = parts[2];
            var tab = Tabs.FirstOrDefault(t => t.ID == tabName);
            if(tab is null) return false;
            var group = tab.Groups.FirstOrDefault(g => g.ID == groupName);
            if(group is null) return false;
            var command = this.FindForCommend(group, commandName);
            if(command is null) return false;
            return true;
        }

        /// <summary>
        /// Names of every command, each item followed by its direct children.
        /// </summary>
        public IEnumerable<string> GetAllFunctionName()
        {
            foreach (var tab in Tabs)
            {
                foreach (var group in tab.Groups)
                {
                    if (group.Items is null) continue;
                    foreach (var item in group.Items)
                    {
                        yield return item.Name;
                        if (item.Children is null) continue;
                        foreach (var child in item.Children)
                            yield return child.Name;
                    }
                }
            }
        }
    }
}
