/*
 * Turns plugin entry types into ribbon tabs, groups and items by reading attributes on them.
 * GetCommandTabs builds a config for the built-in main plugin and passes it to ResolvePlugins,
 * which walks the chain tab type, group type, group method. Each level reads the ID, order and
 * label attributes. Tabs and groups are built lazily through iterators, so a missing or blank ID
 * throws only when the result is enumerated. Item nesting is settled last, in Get_orderedItems_,
 * after every method of a group has become an item. Separately, LoadEnabledConfigs reads the
 * enabled plugin settings from the local database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IxtaVan.Core;
using IxtaVan.Core.Plugin;
using IxtaVan.Core.Plugin.Commands;
using IxtaVan.Core.Plugin.Attributes;
using IxtaVan.Desktop.Ribbon;
using IxtaVan.Desktop.Ribbon.Attributes;
using IxtaVan.Desktop.Models;

namespace PluginTabs
{
    internal static class PluginTabLoader
    {
        public static IPluginConfig[] LoadEnabledConfigs()
        {
            IEnumerable<IPluginConfig>? plugins = null;

            // The query runs inside the callback and its results are copied into a list there, so
            // rows are read while the handed-in database is in use. plugins stays null, and the
            // method returns null, only if the callback never runs.
            IxtaVan.Desktop.Database.Access.Connect((LiteDB.LiteDatabase db) =>
            {
                LiteDB.ILiteCollection<PluginConfig> pluginsCol = db.GetCollection<PluginConfig>();
                // Skip 0 and limit int.MaxValue mean every enabled config is returned.
                var pluginsColRemove = pluginsCol.Find(plugin => plugin.IsEnabled, 0, int.MaxValue);
                plugins = new List<IPluginConfig>(pluginsColRemove);
            });
            if (plugins == null)
                return null;
            return plugins.ToArray();
        }

        private static PluginConfig CreateMainPluginConfig()
        {
            return new PluginConfig()
            {
                ID = "DORLATRA_MAIN",
                ThemePackagePath = "dorlatra.anth",
                ThemeName = "hikari",
                Name = "DORLATRA",
                Description = "parallel target light",
                Version = "2.0.0.1",
                Author = "plugindev",
                TypeName = typeof(MainPlugin).FullName!,
                IsEnabled = true
            };
        }

        /// <summary>
        /// Uses only the in-memory main plugin config, not the database. Exceptions for a missing
        /// or blank tab, group or item ID surface here, because ToArray forces the lazy resolution.
        /// </summary>
        public static ICommandTab[] GetCommandTabs()
        {
            PluginConfig plugin = CreateMainPluginConfig();

            IPluginConfig[] plugins = new IPluginConfig[] { plugin };

            return ResolvePlugins(plugins).ToArray();
        }

        static IEnumerable<ICommandTab> ResolvePlugins(IPluginConfig[] c)
        {
            List<ICommandTab> d = new List<ICommandTab>();

            foreach (IPluginConfig config in c)
            {
                // With throwOnError false, an unknown name yields null, so a bad plugin is logged
                // and skipped instead of aborting the others.
                Type? type = Type.GetType(config.TypeName, false);
                if (type is null)
                {
                    Logger.Error($"TabResolver.ResolvePlugins(): 插件{config.Name}的入口类型{config.TypeName}无法找到");
                    continue;
                }

                // 处理插件导入的命令Tab
                IEnumerable<ICommandTab>? tabs = ResolvePlugin(type);
                if (tabs is null)
                    continue;

                d.AddRange(tabs);
            }
            return d;
        }

        /// <summary>
        /// Each TabAttribute on the entry type names a tab type. Having none is only a warning, and
        /// the caller skips the plugin.
        /// </summary>
        static IEnumerable<ICommandTab>? ResolvePlugin(Type c)
        {
            var d = c.GetCustomAttributes<TabAttribute>();
            if (d.Count() == 0)
            {
                Logger.Warn($"TabResolver.ResolvePlugin(): 类型 {c}，拓展组件无 Tab 配置");
                return null;
            }

            return ResolveTabs(d);
        }

        static IEnumerable<ICommandTab> ResolveTabs(IEnumerable<TabAttribute> c)
        {
            foreach (var tabAtt in c)
                yield return ResolveCommandTab(tabAtt.Type);
        }

        /// <summary>
        /// Order defaults to 0 with a warning when missing. Tabs themselves are never sorted here:
        /// they keep the order of their TabAttributes. Groups are sorted by Index.
        /// </summary>
        static ICommandTab ResolveCommandTab(Type c)
        {
            IDAttribute? idAtt = c.GetCustomAttribute<IDAttribute>();
            if (idAtt is null)
                throw new NullReferenceException($"TabResolver.ResolveCommandTab(): 类型{c.Name}无法找到ID特性");
            string id = idAtt.Value;
            if (string.IsNullOrWhiteSpace(id))
                throw new NullReferenceException($"TabResolver.ResolveCommandTab(): 类型{c.Name}特性ID为空");

            CommandTab r = new CommandTab( id );

            int indexV = 0;
            OrderAttribute? indexAtt = c.GetCustomAttribute<OrderAttribute>();
            if (indexAtt is not null)
            {
                indexV = indexAtt.Number;
            }
            else
                Logger.Warn($"TabResolver.ResolveCommandTab(): 类型{c.Name}无法找到Index特性");
            r.Index = indexV;


            LabelAttribute? nameAtt = c.GetCustomAttribute<LabelAttribute>();
            if (nameAtt is not null)
            {
                r.Name = nameAtt.Name;
            }

            var groupAtts = c.GetCustomAttributes<GroupAttribute>();
            var groups = Enumerate_Groups_(groupAtts);
            // OrderBy is stable, so groups with equal Index keep their attribute order.
            var groups_orderedByIndex = groups.OrderBy(g => g.Index);
            foreach (var group in groups_orderedByIndex)
                r.Groups.Add(group);

            return r;

        }

        static IEnumerable<ICommandGroup> Enumerate_Groups_(IEnumerable<GroupAttribute> c)
        {
            foreach (var groupAtt in c)
                yield return ResolveCommandGroup(groupAtt.Type);
        }

        static ICommandGroup ResolveCommandGroup(Type c)
        {
            IDAttribute? idAtt = c.GetCustomAttribute<IDAttribute>();
            if (idAtt is null)
                throw new NullReferenceException($"TabResolver.ResolveCommandGroup(): 类型{c.Name}无法找到ID特性");
            string id = idAtt.Value;
            if (string.IsNullOrWhiteSpace(id))
                throw new NullReferenceException($"TabResolver.ResolveCommandGroup(): 类型{c.Name}特性ID为空");

            CommandGroup r = new CommandGroup( id );

            int indexV = 0;
            OrderAttribute? indexAtt = c.GetCustomAttribute<OrderAttribute>();

            if (indexAtt is not null)
            {
                indexV = indexAtt.Number;
            }
            else
                Logger.Warn($"TabResolver.ResolveCommandGroup(): 类型{c.Name}无法找到Index特性");
            r.Index = indexV;


            LabelAttribute? nameAtt = c.GetCustomAttribute<LabelAttribute>();
            if (nameAtt is not null)
            {
                r.Name = nameAtt.Name;
            }

            // The group type needs a public parameterless constructor. This single instance is
            // bound to every item and the More command, so they share its state.
            object groupIns = Activator.CreateInstance(c)!;
            var items = Get_orderedItems_(Enumerate_Items_(groupIns, c));

            foreach (var item in items)
                r.Items.Add(item);

            // The More command is taken from the same instance. Enumerate_Items_ excludes it, so
            // it never appears among the normal items.
            r.More = Resolve_More_(groupIns, c);

            return r;

        }

        /// <summary>
        /// Only the first public instance method carrying MoreAttribute is used. ResolveCommandItem
        /// still throws if that method lacks a non-blank ID.
        /// </summary>
        static ICommandItem? Resolve_More_(object groupIns, Type groupType)
        {
            System.Reflection.MethodInfo[] methods = groupType.GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            System.Reflection.MethodInfo? moreMethod_ = methods.FirstOrDefault(m => m.GetCustomAttribute<MoreAttribute>() is not null);
            if (moreMethod_ is null)
            {
                Logger.Trace($"TabResolver.ResolveMoreCommandItem(): 类型{groupType.Name}无法找到More");
                return null;
            }

            CommandItem? r = ResolveCommandItem(groupIns, moreMethod_);

            return r;
        }

        /// <summary>
        /// Only public instance methods with an ID attribute become items, so inherited methods
        /// such as ToString are skipped.
        /// </summary>
        static IEnumerable<ICommandItem> Enumerate_Items_(object c, Type d)
        {
            var methods = d.GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            if (methods is null || methods.Count() == 0)
                yield break;
            foreach (var m in methods)
            {
                if (!Can_be_ris_comand_(m))
                    continue;
                if (Is_more(m))
                    continue;
                yield return ResolveCommandItem(c, m);
            }
        }


        /// <summary>
        /// The source is enumerated once, and both lists share its items. unorderedItems becomes
        /// the top-level list; orderedItems fixes the order in which children are attached. Parents
        /// are matched by ID, not by object identity.
        /// </summary>
        static IEnumerable<ICommandItem> Get_orderedItems_(IEnumerable<ICommandItem> c)
        {

            List<ICommandItem> unorderedItems = new();
            foreach (var i in c)
            {
                unorderedItems.Add(i);
            }

            List<ICommandItem> orderedItems = new();
            foreach (var i in unorderedItems)
            {
                orderedItems.Add(i);
            }
            // Ascending Index, so items with Index 3, 1, 2 are processed as 1, 2, 3.
            orderedItems.Sort((ICommandItem i1, ICommandItem i2) =>
            {
                return i1.Index - i2.Index;
            });

            int index = 0;
            for (; index < orderedItems.Count; index++)
            {
                var item = orderedItems[index];
                // Items without HasParent stay top-level and need no work.
                if (!item.HasParent)
                    continue;

                string parentID = item.ParentID;
                if (string.IsNullOrWhiteSpace(parentID))
                {
                    Logger.Warn($"TabResolver.BindCommandItems(): 命令{item.Name}父ID为空");
                    continue;
                }

                // The parent is searched only among items still in the top-level list. A parent
                // already attached under another item has been removed, so its children get the
                // not-found warning. Example: A has Index 1; B has Index 2 and parent A. B goes
                // into A.Children and is removed from the list, leaving only A.
                var matchedParent_ = unorderedItems.FirstOrDefault(i => i.ID == parentID);
                if (matchedParent_  is null)
                    Logger.Warn($"TabResolver.BindCommandItems(): 命令{item.Name}无法找到父ID{parentID}");
                else
                {
                    matchedParent_.Children.Add(item);
                    // Removal is by ID, so every top-level item sharing the child's ID is dropped.
                    var removedCount_ = unorderedItems.RemoveAll(i => i.ID == item.ID);
                }
            }

            // Only top-level items are returned, sorted by Index. Children live in their parents'
            // Children lists in the ascending order they were attached.
            var r = unorderedItems.OrderBy(item => item.Index);

            return r;
        }

        static bool Can_be_ris_comand_(System.Reflection.MethodInfo c)
        {
            IDAttribute? idAtt = c.GetCustomAttribute<IDAttribute>();
            return idAtt is not null;
        }
        /// <summary>
        /// CommandItem.Create receives the group instance and the method name. Missing order
        /// defaults to 0 with a warning; a missing label leaves Name and Description unset.
        /// </summary>
        static CommandItem ResolveCommandItem(object c, System.Reflection.MethodInfo d)
        {
            IDAttribute? idAtt = d.GetCustomAttribute<IDAttribute>();
            if (idAtt is null)
                throw new NullReferenceException($"TabResolver.ResolveCommandItem(): 类型{d.Name}无法找到ID特性");
            string id = idAtt.Value;
            if (string.IsNullOrWhiteSpace(id))
                throw new NullReferenceException($"TabResolver.ResolveCommandItem(): 类型{d.Name}特性ID为空");

            var r = CommandItem.Create(id, c, d.Name);

            int indexV = 0;
            OrderAttribute? indexAtt = d.GetCustomAttribute<OrderAttribute>();

            if (indexAtt is not null)
            {
                indexV = indexAtt.Number;
            }
            else
                Logger.Warn($"TabResolver.ResolveCommandItem(): 类型{d.Name}无法找到Index特性");
            r.Index = indexV;


            LabelAttribute? nameAtt = d.GetCustomAttribute<LabelAttribute>();
            if (nameAtt is not null)
            {
                r.Name = nameAtt.Name;
                r.Description = nameAtt.Description;
            }

            IsHiddenAttribute? hiddenAtt = d.GetCustomAttribute<IsHiddenAttribute>();
            // Visibility is the inverse of IsHiddenAttribute's presence. Large-icon and no-icon
            // are set by their attributes' presence alone.
            r.Visible = hiddenAtt is null;

            IsLargeIconAttribute? largeIconAtt = d.GetCustomAttribute<IsLargeIconAttribute>();
            r.IsLargeIcon = largeIconAtt is not null;

            NoIconAttribute? noIconAtt = d.GetCustomAttribute<NoIconAttribute>();
            r.NoIcon = noIconAtt is not null;

            // HasChildren and IsMenu both come from ToggleAttribute: its presence sets
            // HasChildren, and its IsToggled value sets IsMenu.
            r.HasChildren = Has_Children(d);
            r.IsMenu = IsMenu(d);
            r.HasParent = HasParent(d);
            // ParentID is read only for flagged items; otherwise it keeps its default.
            if (r.HasParent)
                r.ParentID = GetParentID(d);

            return r;
        }

        static bool Has_Children(System.Reflection.MethodInfo c)
        {
            ToggleAttribute? asMenuAtt = c.GetCustomAttribute<ToggleAttribute>();
            return asMenuAtt is not null;
        }
        static bool IsMenu(System.Reflection.MethodInfo c)
        {
            ToggleAttribute? asMenuAtt = c.GetCustomAttribute<ToggleAttribute>();
            if (asMenuAtt is null)
                return false;
            return asMenuAtt.IsToggled;
        }
        static bool HasParent(System.Reflection.MethodInfo c)
        {
            return c.GetCustomAttribute<HasParentAttribute>() is not null;
        }

        static string GetParentID(System.Reflection.MethodInfo c)
        {
            HasParentAttribute? att = c.GetCustomAttribute<HasParentAttribute>();
            // Unreachable when called after HasParent returned true, but it keeps the method total
            // for any other caller.
            if (att is null)
                return string.Empty;
            return att.ParentID;
        }


        static bool Is_more(System.Reflection.MethodInfo c)
        {
            return c.GetCustomAttribute<MoreAttribute>() is not null;
        }
    }
}
