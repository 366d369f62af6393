/*
 * Tests desktop helpers that share no state with each other. The prefix tree suggests a common
 * prefix for shape names, and the command-tab registry merges tabs that several plugins
 * contribute. TypeCache stores copies of objects and writes JustTimeSave types through to the
 * storage used by the DesktopDatabases collection.
 */
extern alias Desktop;
using System;
using System.Linq;
using Desktop::IxtaVan.Desktop.Ribbon;
using Desktop::PrefixAnalysis;
using Desktop::RibbonCommandTabs;
using IxtaVan.Core.Plugin.Commands;
using IxtaVan.Storage;
using IxtaVan.Storage.Attributes;
using Xunit;
using TypeCache = Desktop::TypeCaching.TypeCache;

namespace IxtaVan.Tests.Loose
{
    [Collection(IxtaVan.Tests.Desktop.DesktopDatabases.Name)]
    public class LooseFolderTests
    {
        [Fact]
        public void PrefixTreeFindsTheMostFrequentPrefixOfThreeOrMore()
        {
            // ToolGroup.DeletePrefix offers this text for the shape names of a slide.
            var names = new[] { "Rect_1", "Rect_2", "Oval 1", "Rect_3" };
            // Rect_ starts three of the four names, so it wins over the shorter or rarer prefixes.
            Assert.Equal("Rect_", PrefixTree.FindMostFrequentPrefix(names).ToString());

            // No shared prefix reaches three characters: the root, an empty suggestion.
            Assert.Equal("", PrefixTree.FindMostFrequentPrefix(new[] { "ab", "ac", "xy" }).ToString());
            // An empty input also yields the root, which prints as an empty string.
            Assert.Equal("", PrefixTree.FindMostFrequentPrefix(Array.Empty<string>()).ToString());
        }

        static CommandItem Item(string id, int index, string parent = null)
        {
            // Top-level items are marked as having children and child items carry their parent's
            // ID; every item is visible.
            var item = new CommandItem(id) { Index = index, Visible = true };
            if (parent != null)
            {
                item.HasParent = true;
                item.ParentID = parent;
            }
            else item.HasChildren = true;
            return item;
        }

        [Fact]
        public void RegistryMergesTheSameTabFromSeveralPlugins()
        {
            var first = new CommandTab("T") { Name = "first" };
            var g1 = new CommandGroup("G") { Name = "G from first", Index = 2 };
            g1.Items.Add(Item("a", 2));
            g1.Items.Add(Item("b", 1));
            first.Groups.Add(g1);
            first.Groups.Add(new CommandGroup("H") { Name = "H", Index = 1 });

            var second = new CommandTab("T") { Name = "second" };
            // Only the second copy of G sets More, and it declares a different index.
            var g2 = new CommandGroup("G") { Name = "G from second", Index = 9, More = Item("more", 0) };
            g2.Items.Add(Item("c", 0));
            g2.Items.Add(Item("a.1", 0, parent: "a"));
            second.Groups.Add(g2);

            var registry = new CommandTabRegistry();
            // Tabs with the same ID merge, and a tab with no groups is not returned at all.
            registry.StoreTab(first);
            registry.StoreTab(second);
            registry.StoreTab(new CommandTab("Empty") { Name = "no groups" });

            var tab = registry.GetTabs().Single();
            Assert.Equal(("T", "second"), (tab.ID, tab.Name));
            // Ordered by index; the first index stored for a group wins, the last name wins.
            Assert.Equal(new[] { "H", "G" }, tab.Groups.Select(g => g.ID));
            var g = tab.Groups[1];
            Assert.Equal((2, "G from second", "T"), (g.Index, g.Name, g.TabID));
            // Items sort by index (c 0, b 1, a 2), and a.1 appears only under a as its child, not
            // at the top level.
            Assert.Equal(new[] { "c", "b", "a" }, g.Items.Select(i => i.ID));
            Assert.Equal(new[] { "a.1" }, g.Items.Single(i => i.ID == "a").Children.Select(i => i.ID));
            Assert.Equal("more", g.More?.ID);
        }

        [Fact]
        public void RegistryOrdersTabsByTheirIndex()
        {
            var registry = new CommandTabRegistry();
            foreach (var (id, index) in new[] { ("A", 2), ("B", 1) })
            {
                var tab = new CommandTab(id) { Name = id, Index = index };
                tab.Groups.Add(new CommandGroup("G" + id) { Name = "G" });
                registry.StoreTab(tab);
            }

            // B with index 1 comes before A with index 2, the reverse of the order they were
            // stored in.
            Assert.Equal(new[] { "B", "A" }, registry.GetTabs().Select(t => t.ID));
        }

        /// <summary>
        /// Same shape as SavedNote but without [JustTimeSave], so it is kept only by the cache
        /// instance that stored it.
        /// </summary>
        public class Note : ISaveChangable
        {
            public string Id { get; set; }
            public string Text { get; set; }
            public object Clone() => MemberwiseClone();
        }

        [JustTimeSave]
        public class SavedNote : ISaveChangable
        {
            public string Id { get; set; }
            public string Text { get; set; }
            public object Clone() => MemberwiseClone();
        }

        [Fact]
        public void TypeCacheKeepsCopiesAndWritesJustTimeSaveTypesThrough()
        {
            var cache = new TypeCache();
            var note = new Note { Id = "other", Text = "one" };
            // Upsert stores a copy and sets Id from the key, so "other" comes back as "k".
            cache.Upsert("k", note);
            // Changing the original after it is stored does not reach the cached copy.
            note.Text = "changed after store";

            var got = cache.Fetch<Note>("k");
            Assert.Equal(("k", "one"), (got.Id, got.Text));
            // Fetch also hands out a copy, so editing it leaves the cached value at "one".
            got.Text = "changed after fetch";
            Assert.Equal("one", cache.Fetch<Note>("k").Text);
            Assert.Null(cache.Fetch<Note>("missing"));
            // Other types live only in this cache until the storage service saves them.
            Assert.Null(new TypeCache().Fetch<Note>("k"));

            // A unique key per run keeps earlier runs' saved rows from being read.
            var key = "loose-" + Guid.NewGuid().ToString("N");
            cache.Upsert(key, new SavedNote { Text = "kept" });
            // A new cache finds the note, so Upsert saved it outside the first instance, with Id
            // again taken from the key.
            var fromDb = new TypeCache().Fetch<SavedNote>(key);
            Assert.Equal((key, "kept"), (fromDb.Id, fromDb.Text));
        }
    }
}
