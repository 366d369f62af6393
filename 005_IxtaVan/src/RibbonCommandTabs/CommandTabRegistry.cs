/*
 * Collects command tabs by ID and merges each tab's groups into one cache per tab, together with
 * the group names and indexes. It also keeps the most recently stored display name for each tab.
 * StoreTab is the entry point: it registers the ID, which creates an empty cache the first time,
 * then merges every group and records the tab name. GetTabs later rebuilds each registered tab
 * from its cache, stamps the tab ID onto every FinalGroup and returns the tabs ordered by Index.
 * All collections are shared state that only the constructor creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaVan.Core.Plugin.Commands;
using IxtaVan.Desktop.Ribbon.Resolvers.GlobalCommandBarResolverImpls;
using GroupCaching;

namespace RibbonCommandTabs
{
    class CommandTabRegistry
    {
        //保存当前哪些TabControl被使用
        public HashSet<string> tabIds;
        //保存TabControl对应的Component
        public Dictionary<string, string> tabNames;
        public Dictionary<string, GroupCache> tabGroups;
        private Dictionary<string, ICommandTab> tabSources;
        /// <summary>
        /// Returns null for an ID that was never registered, so callers must register it first. For
        /// a registered ID it returns the cached instance, and adds a new one only if no cache
        /// exists yet.
        /// </summary>
        public GroupCache GetOrCreateGroups(string c)
        {
            if (!tabIds.Contains(c)) return null;
            else
            {
                if (tabGroups.ContainsKey(c))
                {
                    return tabGroups[c];
                }
                else
                {
                    GroupCache g = new GroupCache();
                    tabGroups.Add(c, g);
                    return g;
                }
            }
        }
        public void RegisterTab(string c)
        {
            // A duplicate ID is ignored, so the existing cache and the groups already merged into
            // it stay in place.
            if (tabIds.Contains(c)) { }
            else
            {
                tabIds.Add(c);
                GroupCache e = new GroupCache();
                tabGroups.Add(c, e);
            }
        }
        public void StoreTab(ICommandTab c)
        {
            string d = c.ID;
            RegisterTab(d);
            GroupCache e = GetOrCreateGroups(d);
            if (e == null) return;
            foreach (ICommandGroup m in c.Groups)
            {
                e.MergeGroup(m);
                e.SetName(m.ID, m.Name);
                e.AddGroupIndex(m.ID, m.Index);
            }
            SetTabName(d, c.Name);
            tabSources[d] = c;
        }
        public IList<ICommandTab> GetTabs()
        {
            List<ICommandTab> tabs = new List<ICommandTab>();
            foreach (string c in tabIds)
            {
                string j = GetTabName(c);
                GroupCache i = GetOrCreateGroups(c);
                IList<ICommandGroup> g = i.BuildGroups();
                FinalCommandTab n = new FinalCommandTab() { ID = c, Name = j, Groups = g };
                if (tabSources.TryGetValue(c, out ICommandTab s)) n.Index = s.Index;
                foreach (FinalGroup m in g.OfType<FinalGroup>())
                {
                    m.TabID = c;
                }
                tabs.Add(n);
            }
            // Tabs whose rebuilt group list is null or empty are dropped before sorting.
            return tabs.Where(t => t.Groups != null && t.Groups.Count > 0).OrderBy(t => t.Index).ToList();
        }
        public string GetTabName(string c)
        {
            if (tabNames.TryGetValue(c, out string d))
            {
                return d;
            }
            else
            {
                // This fixed fallback name is used for any tab that never had a name stored.
                return "DorlatraComponent";
            }
        }
        public void SetTabName(string c, string d)
        {
            // An existing name is overwritten, so the last StoreTab call for a tab decides its
            // name.
            if (tabNames.TryGetValue(c, out _))
            {
                tabNames[c] = d;
            }
            else
            {
                tabNames.Add(c, d);
            }
        }
        public CommandTabRegistry()
        {
            tabIds = new HashSet<string>();
            tabNames = new Dictionary<string, string>();
            tabGroups = new Dictionary<string, GroupCache>();
            tabSources = new Dictionary<string, ICommandTab>();
        }
    }
}
