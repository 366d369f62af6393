/*
 * Gathers command items per group ID from merged groups, along with optional names, indexes and
 * the group's More command, and then builds the final list of FinalGroup objects sorted by index. GetItemPool returns a pool
 * only for a registered group; MergeGroup registers the group itself. The usual order is to merge
 * groups, optionally set names and indexes, and call BuildGroups last. All state lives in four
 * collections, and the setters can replace each one as a whole.
 */
using IxtaVan.Core.Plugin.Commands;
using IxtaVan.Desktop.Ribbon.Resolvers.GlobalCommandBarResolverImpls;
using System.Collections.Generic;
using System.Linq;

namespace GroupCaching
{
    internal class GroupCache
    {
        private HashSet<string> groupIds = new HashSet<string>();
        private Dictionary<string, string> groupNames = new Dictionary<string, string>();
        private Dictionary<string, int> groupIndexes = new Dictionary<string, int>();
        private Dictionary<string, ItemPool> itemPools = new Dictionary<string, ItemPool>();
        private Dictionary<string, ICommandItem> groupMores = new Dictionary<string, ICommandItem>();

        public HashSet<string> GetGroupIds() => groupIds;
        public void SetGroupIds(HashSet<string> value) => groupIds = value;
        public Dictionary<string, string> GetGroupNames() => groupNames;
        public void SetGroupNames(Dictionary<string, string> value) => groupNames = value;
        public Dictionary<string, int> GetGroupIndexes() => groupIndexes;
        public void SetGroupIndexes(Dictionary<string, int> value) => groupIndexes = value;
        public Dictionary<string, ItemPool> GetItemPools() => itemPools;
        public void SetItemPools(Dictionary<string, ItemPool> value) => itemPools = value;

        public ItemPool GetItemPool(string groupId)
        {
            // An unregistered ID gets null. A registered ID with no pool, for example after
            // SetItemPools replaced the dictionary, gets a new empty pool that is created and
            // stored.
            if (!GetGroupIds().Contains(groupId)) return null;
            if (GetItemPools().ContainsKey(groupId)) return GetItemPools()[groupId];
            ItemPool pool = new ItemPool();
            GetItemPools().Add(groupId, pool);
            return pool;
        }

        public void RegisterGroup(string groupId)
        {
            // Registering an ID a second time does nothing, so the items already in its pool are
            // kept.
            if (GetGroupIds().Contains(groupId)) return;
            GetGroupIds().Add(groupId);
            ItemPool pool = new ItemPool();
            GetItemPools().Add(groupId, pool);
        }

        public void MergeGroup(IGroup group)
        {
            string id = group.ID;
            RegisterGroup(id);
            // The first merged group that has a More command gives it to the built group.
            if (group is ICommandGroup commandGroup && commandGroup.More != null && !groupMores.ContainsKey(id))
                groupMores.Add(id, commandGroup.More);
            ItemPool pool = GetItemPool(id);
            if (pool == null) return;
            if (group.Items == null) return;
            // Merging the same group again adds its items again. A group whose Items is null is
            // still registered.
            foreach (ICommandItem item in group.Items)
            {
                pool.Add(item);
            }
        }

        public string GetName(string groupId)
        {
            if (GetGroupNames().TryGetValue(groupId, out string name)) return name;
            // An ID with no name set falls back to a fixed default name.
            return "DorlatraGroup";
        }

        public int GetGroupIndex(string groupId)
        {
            if (GetGroupIndexes().TryGetValue(groupId, out int index)) return index;
            return 0;
        }

        public void SetName(string groupId, string name)
        {
            if (GetGroupNames().ContainsKey(groupId))
            {
                GetGroupNames()[groupId] = name;
            }
            else
            {
                GetGroupNames().Add(groupId, name);
            }
        }

        public void AddGroupIndex(string groupId, int index)
        {
            // The first index set wins and later calls for the same ID are ignored, unlike
            // SetName, which overwrites.
            if (!GetGroupIndexes().ContainsKey(groupId))
            {
                GetGroupIndexes().Add(groupId, index);
            }
        }

        public IList<ICommandGroup> BuildGroups()
        {
            List<ICommandGroup> groups = new List<ICommandGroup>();
            foreach (string id in GetGroupIds())
            {
                string name = GetName(id);
                ItemPool pool = GetItemPool(id);
                if (pool == null) continue;
                IList<ICommandItem> items = pool.Export();
                FinalGroup group = new FinalGroup();
                group.Name = name;
                group.ID = id;
                group.Items = items;
                group.More = groupMores.TryGetValue(id, out ICommandItem more) ? more : null;
                // A group with no index set gets 0 and sorts among the other index-0 groups.
                group.Index = GetGroupIndex(id);
                groups.Add(group);
            }
            // HashSet order is unspecified, but OrderBy keeps that order for ties. For example,
            // A=2, B unset (0) and C=1 give B, C, A.
            return groups.OrderBy(g => g.Index).ToList();
        }
    }
}
