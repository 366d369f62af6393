/*
 * Builds a small hand-made tab and checks three things: what CommandTabRegistry keeps, the ribbon
 * XML tags and element kinds from XmlRibbonResolver, and CommandItem.Invoke's use count. The tab
 * has one group with a large button, a toggle with a child, a menu with a child, a childless menu
 * and a "more" button. The count is kept per item id across CommandItem instances.
 */
extern alias Desktop;
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Desktop::IxtaVan.Desktop.Ribbon;
using Desktop::RibbonCommandTabs;
using IxtaVan.Core.Plugin.Commands;
using Xunit;

namespace IxtaVan.Tests.Desktop
{
    [Collection(DesktopDatabases.Name)]
    public class RibbonCatalogueTests
    {
        /// <summary>
        /// The object whose methods CommandItem.Create binds by name; Runs counts the calls and
        /// Fail always throws.
        /// </summary>
        public class CountingGroup
        {
            public int Runs;
            public void Run() => Runs++;
            public void Fail() => throw new InvalidOperationException("boom");
        }

        /// <summary>
        /// Binds the item to Run on the given group or a fresh one. A toggle or a menu has
        /// HasChildren set, but only a menu has IsMenu.
        /// </summary>
        static CommandItem Item(string id, object group = null, bool large = false, bool toggle = false, bool menu = false)
        {
            var item = CommandItem.Create(id, group ?? new CountingGroup(), "Run");
            item.Name = id + "-label";
            item.Visible = true;
            item.IsLargeIcon = large;
            item.HasChildren = toggle || menu;
            item.IsMenu = menu;
            return item;
        }

        static CommandTab Tab()
        {
            var group = new CommandGroup("G") { Name = "Group", Index = 1 };
            group.Items.Add(Item("A", large: true));
            var split = Item("B", toggle: true);
            split.Children.Add(Item("C"));
            group.Items.Add(split);
            var menu = Item("M", menu: true);
            menu.Children.Add(Item("D"));
            group.Items.Add(menu);
            group.Items.Add(Item("E", menu: true)); // a menu without children
            // The "more" command is held on the group, apart from its Items.
            group.More = Item("X");
            var tab = new CommandTab("T") { Name = "Tab" };
            tab.Groups.Add(group);
            return tab;
        }

        [Fact]
        public void RegistryKeepsGroupsItemsAndTheMoreCommand()
        {
            var registry = new CommandTabRegistry();
            // The group reports TabID "T" after storing, though Tab() never sets it.
            registry.StoreTab(Tab());

            var tab = registry.GetTabs().Single();
            var group = (ICommandGroup)tab.Groups.Single();
            Assert.Equal(("T", "Tab"), (tab.ID, tab.Name));
            Assert.Equal(("G", "Group", "T"), (group.ID, group.Name, group.TabID));
            // The childless menu E is still kept, and the more command X is not among the items.
            Assert.Equal(new[] { "A", "B", "M", "E" }, group.Items.Select(i => i.ID));
            Assert.Equal("X", group.More?.ID);
        }

        [Fact]
        public void RibbonXmlTagsEveryControlWithItsPath()
        {
            var sb = new StringBuilder();
            XmlRibbonResolver.Resolve(sb, new ICommandTab[] { Tab() });
            var doc = XDocument.Parse(sb.ToString());
            XNamespace ns = "http://schemas.microsoft.com/office/2009/07/customui";

            var tab = doc.Descendants(ns + "tab").Single();
            // Tags follow the kind:path scheme. Child buttons C and D use the group path, not
            // their parent item's, and the more button is tagged "more:" with the group path.
            Assert.Equal("tab:T", (string)tab.Attribute("tag"));
            Assert.Equal("group:T.G", (string)tab.Element(ns + "group").Attribute("tag"));

            // ToDictionary would throw if two buttons shared an id.
            var buttons = doc.Descendants(ns + "button").ToDictionary(b => (string)b.Attribute("id"), b => (string)b.Attribute("tag"));
            Assert.Equal("button:T.G.A", buttons["A"]);
            Assert.Equal("button:T.G.B", buttons["B"]);
            Assert.Equal("button:T.G.C", buttons["C"]);
            Assert.Equal("button:T.G.D", buttons["D"]);
            Assert.Equal("more:T.G", buttons["X"]);
            Assert.Equal("large", (string)doc.Descendants(ns + "button").First(b => (string)b.Attribute("id") == "A").Attribute("size"));

            // An item with children that is not a menu becomes a split button whose id is the item
            // id plus "Header", and the item itself is still written as a button.
            Assert.Equal("BHeader", (string)doc.Descendants(ns + "splitButton").Single().Attribute("id"));
            // Only the menu built from M is picked out, by requiring a tag; menu elements without
            // a tag are skipped.
            Assert.Equal("menu:T.G.M", (string)doc.Descendants(ns + "menu").Single(m => m.Attribute("tag") != null).Attribute("tag"));
            // A menu with no children is left out.
            Assert.DoesNotContain(doc.Descendants().Attributes("id"), a => a.Value.StartsWith("E"));
        }

        [Fact]
        public void InvokeRunsTheGroupMethodAndKeepsTheUseCount()
        {
            // A fresh id means the saved use count starts at zero for this test.
            var id = "test-" + Guid.NewGuid().ToString("N");
            var group = new CountingGroup();
            var item = CommandItem.Create(id, group, nameof(CountingGroup.Run));

            item.Invoke();
            item.Invoke();

            Assert.Equal(2, group.Runs);
            // A new CommandItem with the same id reads the saved count of 2.
            Assert.Equal(2, new CommandItem(id).UseCount);

            // A handler that throws is logged, not rethrown, and still counted.
            var failing = CommandItem.Create(id, group, nameof(CountingGroup.Fail));
            failing.Invoke();
            // The failing item shares the id, so the count carries on from 2 to 3.
            Assert.Equal(3, new CommandItem(id).UseCount);
        }
    }
}
