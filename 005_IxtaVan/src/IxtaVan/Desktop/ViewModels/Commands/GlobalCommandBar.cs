/*
 * Wraps the add-in command bar and the built-in PowerPoint bar behind one ICommandBar. Name and
 * code lookups ask each bar in list order and take the first answer, while ExecuteCode picks a bar
 * by how many dot-separated parts the code has. Tag tokens of the form type:key and the item
 * lookups search only the add-in bar's Tabs. LoadPlugin must run before GetItemPluginId, because
 * it fills the item-to-plugin map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaVan.Core.Plugin;
using IxtaVan.Core.Plugin.Commands;

namespace IxtaVan.Desktop.ViewModels.Commands
{
    /// <summary>
    /// 全局命令栏（Wrapper），统一管理应用程序级别的命令栏（包括 AddIn 命令栏和系统命令栏）
    /// </summary>
    public class GlobalCommandBar : ICommandBar, IBar
    {
        private ThisAddInCommandBar _thisAddInCommandBar;
        private Ribbon.SystemOfficial.PowerPointOfficialBar _systemOfficialCommandBar;
        /// <summary>
        /// List order sets priority, so the add-in bar answers before the built-in bar.
        /// </summary>
        private List<ICommandBar> _commandBars;
        /// <summary>
        /// Maps item ids to plugin ids; it stays null until LoadPlugin runs.
        /// </summary>
        private Ribbon.PluginItemNameMap _itemNameMap;

        /// <summary>
        /// Only add-in tabs are exposed, so tag and id lookups never reach built-in commands.
        /// </summary>
        public IList<IxtaVan.Core.Plugin.Commands.ICommandTab> Tabs => _thisAddInCommandBar.Tabs;

        public GlobalCommandBar()
        {
            _thisAddInCommandBar = new ThisAddInCommandBar();
            _systemOfficialCommandBar = Ribbon.SystemOfficial.PowerPointOfficialBar.Default;
            _commandBars = new List<ICommandBar>
            {
                _thisAddInCommandBar,
                _systemOfficialCommandBar
            };
        }

        public void LoadPlugin(IHost host)
        {
            // 插件统一由 ThisAddInCommandBar 加载
            _itemNameMap = _thisAddInCommandBar.LoadPlugins(host);
            _thisAddInCommandBar?.SetPluginItemNameMap(_itemNameMap);
        }

        public bool ExecuteCommand(string tabName, string groupName, string commandName)
        {
            return true;
        }

        /// <summary>
        /// Returns the first non-blank code, checking the add-in bar before the built-in bar;
        /// returns an empty string when no bar knows the name.
        /// </summary>
        public string GetButtonCode(string functionName)
        {
            foreach (var bar in _commandBars)
            {
                var code = bar.GetButtonCode(functionName);
                if (!string.IsNullOrWhiteSpace(code))
                    return code;
            }
            return string.Empty;
        }

        public string GetButtonName(string functionCode)
        {
            foreach (var bar in _commandBars)
            {
                var name = bar.GetButtonName(functionCode);
                if (!string.IsNullOrWhiteSpace(name))
                    return name;
            }
            return string.Empty;
        }

        /// <summary>
        /// True as soon as any bar accepts the code; false only when every bar rejects it.
        /// </summary>
        public bool IsGetButtonCodeValid(string functionCode)
        {
            foreach (var bar in _commandBars)
            {
                var valid = bar.IsGetButtonCodeValid(functionCode);
                if (valid)
                    return true;
            }
            return false;
        }

        public void ExecuteCode(string functionCode)
        {
            if (string.IsNullOrWhiteSpace(functionCode))
                return;

            // Example: "T.G.B" has three parts and runs button B of group G on tab T in the add-in
            // bar. A code with no dot goes whole to the built-in bar. Codes with two or four or
            // more parts run nothing.
            var parts = functionCode.Split('.');
            if (parts.Length == 3)
            {
                // {tab}.{group}.{button}
                var tabName = parts[0];
                var groupName = parts[1];
                var buttonName = parts[2];
                _thisAddInCommandBar.ExecuteCommand(tabName, groupName, buttonName);
            }
            else if (parts.Length == 1)
            {
                // {officialname}
                _systemOfficialCommandBar.ExecuteCommand(null, null, functionCode);
            }
        }

        public IMember GetCommandBarByTagProtocol(string token)
        {
            // Example: "group:T.G" resolves to group G of tab T. A token with no colon or with
            // more than one colon returns null, as does an unknown type.
            var parts = token.Split(':');
            if (parts.Length != 2)
                return null;

            var type = parts[0];
            var key = parts[1];
            if (type == "tab")
            {
                return FindTab(key);
            }
            else if (type == "group")
            {
                return FindGroup(key);
            }
            else if (type == "button" || type == "menu")
            {
                return FindItem(key);
            }
            else if (type == "more")
            {
                return FindItemMore(key);
            }
            return null;
        }

        /// <summary>根据 Tab ID 查找 Tab。</summary>
        private ICommandTab FindTab(string tabId)
        {
            foreach (var tab in Tabs)
            {
                if (tab.ID == tabId)
                    return tab;
            }
            return null;
        }

        /// <summary>根据 {TabId}.{GroupId} 查找 Group。</summary>
        private ICommandGroup FindGroup(string key)
        {
            // The key must be exactly two dot-separated ids, so an id that itself contains a dot
            // can never match.
            var parts = key.Split('.');
            if (parts.Length != 2)
                return null;

            var tabId = parts[0];
            var groupId = parts[1];
            foreach (var tab in Tabs)
            {
                if (tab.ID != tabId)
                    continue;
                foreach (var group in tab.Groups)
                {
                    if (group.ID == groupId)
                        return group;
                }
            }
            return null;
        }

        /// <summary>根据 {TabId}.{GroupId} 查找该 Group 的 More 项。</summary>
        private ICommandItem FindItemMore(string key)
        {
            var parts = key.Split('.');
            if (parts.Length != 2)
                return null;

            var tabId = parts[0];
            var groupId = parts[1];
            foreach (var tab in Tabs)
            {
                if (tab.ID != tabId)
                    continue;
                foreach(var group in tab.Groups)
                {
                    // The first matching group decides, and its More item is returned even if that
                    // item is null.
                    if (group.ID == groupId)
                        return group.More;
                }
            }
            return null;
        }

        /// <summary>根据 {TabId}.{GroupId}.{ButtonId} 查找 Button。</summary>
        private ICommandItem FindItem(string key)
        {
            // Searches a group's items and one level of their children, in list order; the first
            // id match wins and deeper levels are not searched.
            var parts = key.Split('.');
            if (parts.Length != 3)
                return null;

            var tabId = parts[0];
            var groupId = parts[1];
            var itemId = parts[2];
            foreach (var tab in Tabs)
            {
                if (tab.ID != tabId)
                    continue;
                foreach (var group in tab.Groups)
                {
                    if (group.ID != groupId)
                        continue;
                    foreach (var item in group.Items)
                    {
                        if (item.ID == itemId)
                            return item;
                        if (item.Children == null)
                            continue;

                        foreach (var child in item.Children)
                        {
                            if (child.ID == itemId)
                                return child;
                        }
                    }
                }
            }
            return null;
        }

        /// <inheritdoc />
        public ICommandItem GetItemByLabel(string label)
        {
            // 在各 Tab 各 Group 的 Items 中按 Name 搜索（不含子项）
            return Tabs
                .SelectMany(t => t.Groups)
                .SelectMany(g => g.Items)
                .FirstOrDefault(i => string.Equals(i.Name, label));
        }

        /// <inheritdoc />
        public ICommandItem GetItemById(string id)
        {
            // Only top-level items are matched, unlike FindItem, so a child id returns null here.
            // The comparison is ordinal and case-sensitive.
            return Tabs
                .SelectMany(t => t.Groups)
                .SelectMany(g => g.Items)
                .FirstOrDefault(i => string.Equals(i.ID, id));
        }

        /// <inheritdoc />
        public string GetItemPluginId(string itemId)
        {
            if(string.IsNullOrWhiteSpace(itemId))
                return string.Empty;
            // Ids missing from the map return themselves, so a non-blank id always yields a
            // non-empty result.
            if (_itemNameMap.TryGetValue(itemId, out string pluginId))
            {
                return pluginId;
            }
            else
            {
                return itemId;
            }
        }

        /// <summary>
        /// 获取当前命令栏下所有命令名称（遍历所有层级）
        /// </summary>
        public IEnumerable<string> GetAllFunctionName()
        {
            // Yields names lazily: add-in items each followed by their children, then built-in
            // items. Duplicates are not removed.
            foreach (var tab in _thisAddInCommandBar.Tabs)
            {
                foreach (var group in tab.Groups)
                {
                    foreach (var item in group.Items)
                    {
                        yield return item.Name;
                        if (item.Children == null)
                            continue;
                        
                        foreach (var child in item.Children)
                            yield return child.Name;
                    }
                }
            }

            foreach (var item in _systemOfficialCommandBar.Items)
                yield return item.Name;
        }
    }
}
