/*
 * Builds the add-in's command catalogue once, a GlobalCommandBar loaded through a minimal host,
 * and shares it across the tests. These check the built-in tab's structure, lookups by id, label,
 * tag and code, the ribbon XML and ExecuteCode. Two further tests cover resolving component
 * folders to entry assemblies and the outdated-version check. The collection attribute makes this
 * class run one at a time with the other classes that use the desktop databases.
 */
extern alias Desktop;
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Runtime.CompilerServices;
using Desktop::IxtaVan.Desktop;
using System.IO;
using Desktop::IxtaVan.Desktop.Ribbon;
using Desktop::IxtaVan.Desktop.Ribbon.Resolvers;
using Desktop::IxtaVan.Desktop.ViewModels.Commands;
using IxtaVan.Core;
using IxtaVan.Core.Plugin;
using IxtaVan.Core.Plugin.Commands;
using IxtaVan.VersionInfo.Shared;
using Xunit;

namespace IxtaVan.Tests.Desktop
{
    /// <summary>
    /// The command catalogue as the add-in builds it: the built-in tab from the ribbon classes
    /// (no component is registered here, and the registry can't be read on Linux).
    /// </summary>
    [Collection(DesktopDatabases.Name)]
    public class CommandCatalogueTests
    {
        /// <summary>
        /// Supplies only a version, a description and the bar itself as its command bar; Home,
        /// Setting and ServiceProvider are null.
        /// </summary>
        class Host : IHost
        {
            public Host(ICommandBar bar) { CommandBar = bar; }
            public string Version => DorlatraVersion.Version;
            public string Description => "test";
            public ICommandBar CommandBar { get; }
            public IHome Home => null;
            public ISetting Setting => null;
            public IServiceProvider ServiceProvider => null;
        }

        /// <summary>
        /// Lazy builds the catalogue on first use and every test reuses it, so a test that changes
        /// it must compare against values read beforehand.
        /// </summary>
        static readonly Lazy<GlobalCommandBar> Catalogue = new Lazy<GlobalCommandBar>(() =>
        {
            var bar = new GlobalCommandBar();
            bar.LoadPlugin(new Host(bar));
            return bar;
        });

        [Fact]
        public void TheLiveTabHoldsItsGroupsAndItemsInOrder()
        {
            // Single also asserts that loading produced exactly one tab.
            var tab = Catalogue.Value.Tabs.Single();
            Assert.Equal(("DORLATRA_Tab", "✨Dorlatra"), (tab.ID, tab.Name));
            Assert.Equal(new[] { "UserGroup", "ResourceGroup", "PresGroup", "AnimationGroup", "EditGroup", "MoreGroup" },
                tab.Groups.Select(g => g.ID));
            // Counts each top-level item plus each of its children.
            Assert.Equal(15, tab.Groups.Sum(g => g.Items.Sum(i => 1 + i.Children.Count)));

            var anim = tab.Groups.Single(g => g.ID == "AnimationGroup");
            Assert.Equal(new[] { "OpenEffectLibrary", "OpenTimelineS2", "AnimationCopy", "AnimationPaste", "AnimationOther" },
                anim.Items.Select(i => i.ID));
            Assert.True(anim.Items.Last().IsMenu);

            // The edit group has one item, and its only child is reached through Children rather
            // than as a top-level item.
            var select = tab.Groups.Single(g => g.ID == "EditGroup").Items.Single();
            Assert.Equal("OpenRectSelection", select.ID);
            Assert.True(select.HasChildren);
            Assert.Equal("PowerScreenConfig", select.Children.Single().ID);

            Assert.False(tab.Groups.Single(g => g.ID == "ResourceGroup").Items.First().Visible);
            Assert.True(tab.Groups.Single(g => g.ID == "PresGroup").Items.All(i => i.IsLargeIcon));
        }

        [Fact]
        public void CommandsAreFoundByIdLabelTagAndCode()
        {
            var bar = Catalogue.Value;
            // GetItemById finds top-level items but not the child PowerScreenConfig, while
            // GetButtonCode finds that child by label and returns its full tab.group.item path. A
            // label outside the catalogue gets the built-in PowerPoint command code, the same one
            // PowerPointOfficialBar gives.
            Assert.Equal("动画库", bar.GetItemById("OpenEffectLibrary").Name);
            Assert.Null(bar.GetItemById("PowerScreenConfig"));
            Assert.Equal("OpenTimelineS2", bar.GetItemByLabel("时间轴").ID);
            Assert.Equal("DORLATRA_Tab.AnimationGroup.OpenEffectLibrary", bar.GetButtonCode("动画库"));
            Assert.Equal("DORLATRA_Tab.EditGroup.PowerScreenConfig", bar.GetButtonCode("屏幕配置"));
            Assert.Equal("FormatPainter", bar.GetButtonCode("格式刷"));
            Assert.Equal("OpenEffectLibrary", bar.GetItemPluginId("OpenEffectLibrary"));

            // A tag is a kind prefix and a dotted path; a button tag that stops at the group, or a
            // string with no prefix, finds nothing.
            Assert.Equal("PowerScreenConfig", ((ICommandItem)bar.GetCommandBarByTagProtocol("button:DORLATRA_Tab.EditGroup.PowerScreenConfig")).ID);
            Assert.Equal("MoreGroup", ((ICommandGroup)bar.GetCommandBarByTagProtocol("group:DORLATRA_Tab.MoreGroup")).ID);
            Assert.NotNull(bar.GetCommandBarByTagProtocol("tab:DORLATRA_Tab"));
            Assert.Null(bar.GetCommandBarByTagProtocol("button:DORLATRA_Tab.EditGroup"));
            Assert.Null(bar.GetCommandBarByTagProtocol("nothing"));
        }

        [Fact]
        public void TheRibbonXmlOfTheLiveTabHasItsFifteenItems()
        {
            var sb = new StringBuilder();
            // Resolve appends the ribbon XML to the builder; its elements are in the 2009/07
            // customUI namespace.
            XmlRibbonResolver.Resolve(sb, Catalogue.Value.Tabs);
            var doc = XDocument.Parse(sb.ToString());
            XNamespace ns = "http://schemas.microsoft.com/office/2009/07/customui";

            var tab = doc.Descendants(ns + "tab").Single();
            Assert.Equal("TabHome", (string)tab.Attribute("insertAfterMso"));
            // Only button elements are collected, so menus and split-button headers are not
            // counted.
            var tags = doc.Descendants(ns + "button").Select(b => (string)b.Attribute("tag")).ToList();
            // The "other animations" menu has no children, so it is not written.
            Assert.Equal(14, tags.Count);
            Assert.Contains("button:DORLATRA_Tab.EditGroup.PowerScreenConfig", tags);
            Assert.DoesNotContain(doc.Descendants().Attributes("id"), a => a.Value.StartsWith("AnimationOther"));
        }

        [Fact]
        public void ExecuteCodeRunsTheAddInCommandItNames()
        {
            var bar = Catalogue.Value;
            // Since the catalogue is shared, the use count is compared with its value before the
            // calls rather than with zero.
            var paste = (CommandItem)bar.GetItemById("AnimationPaste");
            var before = paste.UseCount;
            // Only the full path of an existing item runs; the group path and the unknown name do
            // nothing and do not throw, so the count rises by exactly one.
            bar.ExecuteCode("DORLATRA_Tab.AnimationGroup.AnimationPaste");
            bar.ExecuteCode("DORLATRA_Tab.AnimationGroup");
            bar.ExecuteCode("DORLATRA_Tab.AnimationGroup.NoSuchCommand");
            Assert.Equal(before + 1, paste.UseCount);
        }

        [Fact]
        public void ComponentFoldersNameTheirEntryAssemblies()
        {
            // A fresh folder under the temp path, removed with everything in it by the finally
            // block.
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // Creates a folder with empty files, except that a .json file gets a component config
            // naming Fx.dll as the entry point.
            string Folder(string name, params string[] files)
            {
                var dir = Path.Combine(root, name);
                Directory.CreateDirectory(dir);
                foreach (var f in files) File.WriteAllText(Path.Combine(dir, f), f.EndsWith(".json") ? "{\"component\":{\"entry_point\":\"Fx.dll\"}}" : "");
                return dir;
            }
            try
            {
                var configured = Folder("a", "component.json", "Fx.dll", "FxLib.dll", "AnImCore.dll");
                var single = Folder("b", "Solo.dll");
                var unclear = Folder("c", "One.dll", "Two.dll");
                var resolver = new GlobalCommandBarResolver();

                // Four cases: a folder with a config, a folder with one dll, a folder with two
                // dlls and no config, and a path that does not exist. Only the first two give
                // entry points, and AllAssemblies lists just Fx.dll and FxLib.dll, without
                // AnImCore.dll or Solo.dll.
                var context = resolver.GetAssembies(new[] { configured, single, unclear, Path.Combine(root, "missing") });
                Assert.Equal(new[] { "Fx.dll", "Solo.dll" }, context.EntryPoints.Keys.OrderBy(k => k));
                Assert.Equal(new[] { "Fx.dll", "FxLib.dll" }, context.AllAssemblies.Keys.OrderBy(k => k));

                // The add-in list could not be read (as on a machine without the registry).
                var none = resolver.GetAssembies(null);
                Assert.Empty(none.EntryPoints);
                Assert.Empty(none.AllAssemblies);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void TheExpiryCheckAnswersFromTheNewestPublishedVersionTheDomainLearnt()
        {
            // The domain's constructor registers the host services, which need WPF; the version
            // members need none of it.
            var domain = (AnImDomain)RuntimeHelpers.GetUninitializedObject(typeof(AnImDomain));
            // The statics are saved and restored in the finally block because other tests read
            // them too.
            var (current, latest) = (Initializer.CurrentVersion, Initializer.LatestPublishedVersion);
            try
            {
                Initializer.CurrentVersion = domain.Version;
                domain.latestVersion = null;
                // As the asserts show, IsOutdate answers from the domain's latestVersion. No
                // latest version is not outdated, and neither is one equal to the domain's
                // PublishVersion. A different version string is outdated.
                Assert.False(Initializer.IsOutdate());
                domain.latestVersion = domain.PublishVersion;
                Assert.False(Initializer.IsOutdate());
                domain.latestVersion = "V0.6.1.24070101";
                Assert.True(Initializer.IsOutdate());
                Assert.Equal("V0.6.1.24070101", domain.latestVersion);
            }
            finally
            {
                Initializer.CurrentVersion = current;
                Initializer.LatestPublishedVersion = latest;
            }
        }
    }
}
