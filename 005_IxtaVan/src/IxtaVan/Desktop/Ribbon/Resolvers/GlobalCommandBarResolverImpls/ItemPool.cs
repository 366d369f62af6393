/*
 * Collects the command items of one group. Export turns the flat list into an Index-ordered tree
 * of top-level items, with each child attached to its parent.
 */
using IxtaVan.Core.Plugin.Commands;
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Desktop.Ribbon.Resolvers.GlobalCommandBarResolverImpls
{
    public class ItemPool
    {
        public List<ICommandItem> Items { get; set; } = new List<ICommandItem>();
        public void Add(ICommandItem item)
        {
            Items.Add(item);
        }
        public IList<ICommandItem> Export()
        {
            // OrderBy is stable, so items with the same Index keep the order they were added in;
            // for example, Indexes 3, 1, 2 come out as 1, 2, 3.
            List<ICommandItem> items = new List<ICommandItem>(Items.OrderBy(i => i.Index));
            List<ICommandItem> parent = new List<ICommandItem>(items.Where(i => !i.HasParent));
            List<ICommandItem> children = new List<ICommandItem>(items.Where(i => i.HasParent));
            foreach (var item in children)
            {
                // Only top-level items are searched. A child is left out of the result if its
                // parent is itself a child, if its parent is missing, or if its parent's Children
                // list is null.
                var p = parent.FirstOrDefault(i => i.ID == item.ParentID);
                if (p == null) continue;
                if (p.Children == null) continue;
                p.Children.Add(item);
            }
            foreach (var item in parent)
            {
                if (!item.HasChildren) continue;
                if (item.Children == null) continue;
                if (item.Children.Count == 0) continue;
                var c = item.Children;
                var cs = c.OrderBy(x => x.Index).ToArray();
                // Each Children list is refilled in place, sorted by Index, so items it held
                // before Export are sorted together with the ones just attached.
                item.Children.Clear();
                foreach (var cc in cs)
                {
                    item.Children.Add(cc);
                }
            }
            return parent;
        }
    }
}
