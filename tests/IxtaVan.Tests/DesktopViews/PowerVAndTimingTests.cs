/*
 * Covers two desktop features. The first is the add-in ribbon editor: new groups and buttons get
 * generated IDs, and an AddIn project round-trips through XML and is turned into customUI XML and
 * hyperlink macro code. The second is the animation timing tools: batch delay, easing percentages
 * and the delay page rearrange the start times of timeline effects. Private timing methods whose
 * public callers redraw WPF panels are called through reflection, so only their arithmetic runs.
 */
extern alias Desktop;
using System.IO;
using System.Linq;
using System.Reflection;
using Desktop::IxtaVan.Desktop.PowerV.PPAM;
using Desktop::IxtaVan.Desktop.PowerV.RibbonPane;
using Desktop::IxtaVan.Desktop.Pages;
using Desktop::IxtaVan.Desktop.UserControls;
using IxtaVan.Core.Utils;
using TorriTro.TimeAxis;
using Xunit;

namespace IxtaVan.Tests.DesktopViews
{
    public class PowerVAndTimingTests
    {
        [Fact]
        public void New_groups_and_buttons_take_the_first_free_id()
        {
            var tab = new TabViewModel(new Tab());
            tab.AddGroup();
            tab.AddGroup();
            // IDs take the first free number, not the count: after the first group is renamed
            // GRP003, number 1 is free again, so the third group gets GRP001.
            tab.Groups[0].ID = "GRP003";
            tab.AddGroup();
            Assert.Equal(new[] { "GRP003", "GRP002", "GRP001" }, tab.Groups.Select(g => g.ID));

            var group = tab.Groups[1];
            // Button IDs are the owning group's ID plus a number counted within that group.
            group.AddButton();
            group.AddButton();
            Assert.Equal(new[] { "GRP002BTN001", "GRP002BTN002" }, group.Buttons.Select(b => b.ID));
        }

        [Fact]
        public void Add_in_project_survives_an_xml_round_trip_and_becomes_ribbon_xml()
        {
            var addIn = new AddIn();
            // The view model wraps addIn.Tab, so edits made through it land in the object that is
            // serialized.
            var tab = new TabViewModel(addIn.Tab) { ID = "MYTAB" };
            tab.AddGroup();
            tab.Groups[0].AddButton();
            tab.Groups[0].Buttons[0].Macro = "Module1.Run";
            tab.Groups[0].Buttons[0].IsLargeIcon = true;

            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ppamproj");
            try
            {
                XmlHelper.Serialize(addIn, path, false);
                var back = XmlHelper.Deserialize<AddIn>(path, false);
                var button = back.Tab.Groups.Single().Buttons.Single();
                Assert.Equal("MYTAB", back.Tab.ID);
                Assert.Equal("GRP001BTN001", button.ID);
                Assert.Equal("Module1.Run", button.Macro);

                // CreateCustomUI builds the ribbon XML: the button's Macro becomes onAction and
                // IsLargeIcon becomes size="large".
                var ui = AddInExporter.CreateCustomUI(back).Root;
                var xbutton = ui.Descendants().Single(e => e.Name.LocalName == "button");
                Assert.Equal("Module1.Run", (string)xbutton.Attribute("onAction"));
                Assert.Equal("large", (string)xbutton.Attribute("size"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Hyperlink_add_in_points_each_button_at_its_own_callback()
        {
            var addIn = new AddIn();
            var group = new Group { ID = "G" };
            // The URL contains double quotes, to check that they are doubled inside the generated
            // VBA string literal.
            group.Buttons.Add(new Button { ID = "B1", ExtraInfo = "https://a.example/\"x\"" });
            addIn.Tab.Groups.Add(group);

            // The module gets one Sub per button, named HL_ plus the button ID; RenameAddIn then
            // points each button's Macro at its Sub.
            var code = HyperlinkAddInExporter.HyperlinkModuleCode(addIn);
            HyperlinkAddInExporter.RenameAddIn(addIn);

            Assert.Contains("Sub HL_B1(control As IRibbonControl)", code);
            Assert.Contains("FollowHyperlink Address:=\"https://a.example/\"\"x\"\"\"", code);
            Assert.Equal("HL_B1", group.Buttons[0].Macro);
        }

        /// <summary>
        /// Three effects given as start and end: 2 to 3, 5 to 9 and 3 to 4, so starts range from 2
        /// to 5 and durations are 1, 4 and 1.
        /// </summary>
        private static XEffect[] Nodes() => new[] { new XEffect(2, 3), new XEffect(5, 9), new XEffect(3, 4) };

        // Apply() ends by redrawing the WPF timeline panel, so the mode arithmetic beneath it is
        // called directly.
        private static void Invoke(OptionUserControlDataContext context, string method, params object[] args) =>
            typeof(OptionUserControlDataContext).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(context, args);

        [Fact]
        public void Batch_timing_spreads_starts_and_keeps_durations()
        {
            var nodes = Nodes();
            // The default spread range comes from the earliest and latest starts among the nodes.
            var context = new OptionUserControlDataContext(nodes);
            Assert.Equal(2, context.DelayAvaTimeFrom);
            Assert.Equal(5, context.DelayAvaTimeTo);

            // Starts are spread evenly from 2 to 5 in list order (2, 3.5, 5), and each effect
            // keeps its own length.
            Invoke(context, "Apply_DelayAva", context.DelayAvaTimeFrom, context.DelayAvaTimeTo);
            Assert.Equal(new[] { 2d, 3.5, 5 }, nodes.Select(n => n.GetTimeRangeData().Start));
            Assert.Equal(new[] { 1d, 4, 1 }, nodes.Select(n => n.GetTimeRangeData().GetDuration()));

            // Apply_DelayDelta(1, 0.5) gives start = 1 + 0.5 * index: 1, 1.5, 2.
            Invoke(context, "Apply_DelayDelta", 1d, 0.5);
            Assert.Equal(new[] { 1d, 1.5, 2 }, nodes.Select(n => n.GetTimeRangeData().Start));
        }

        [Fact]
        public void Easing_percentages_exclude_each_other()
        {
            var context = new OptionUserControlDataContext(Nodes());
            // Setting SmoothEnd to 50 pulls SmoothStart down from 70 to 50, so the pair never sums
            // past 100.
            context.SmoothStart = 70;
            context.SmoothEnd = 50;
            Assert.Equal(50, context.SmoothEnd);
            Assert.Equal(50, context.SmoothStart);

            // BounceEnd is capped at 100 and clears SmoothEnd, since both act on the end of the
            // animation.
            context.BounceEnd = 120;
            Assert.Equal(100, context.BounceEnd);
            Assert.Equal(0, context.SmoothEnd);
        }

        private static XGroup Group(int uid, double start, double end)
        {
            // Each group holds one effect whose UID is ten times the group's, which keeps the UIDs
            // distinct.
            var group = new XGroup { UID = uid };
            group.Children.Add(new XEffect(start, end) { UID = uid * 10 });
            return group;
        }

        [Fact]
        public void Delay_page_steps_the_groups_and_restores_them()
        {
            var groups = new[] { Group(1, 0, 1), Group(2, 0, 2), Group(3, 4, 5) };
            // Delta mode with 1 and -0.75 gives group i the start 1 - 0.75 * i: 1, 0.25, and -0.5,
            // which shows up as 0; durations stay 1, 2, 1.
            var context = new EditDelayDataContext { Mode = EffectLibraryApplyDelayMode.Delta, Para1 = 1, Para2 = -0.75 }.SetVGroups(groups);

            context.ApplyInTimeline();
            Assert.Equal(new[] { 1d, 0.25, 0 }, groups.Select(g => g.GetTimeRangeData().Start));
            Assert.Equal(new[] { 1d, 2, 1 }, groups.Select(g => g.GetTimeRangeData().GetDuration()));

            // RebackInTimeline restores the starts that were in place before the preview: 0, 0 and
            // 4.
            context.RebackInTimeline();
            Assert.Equal(new[] { 0d, 0, 4 }, groups.Select(g => g.GetTimeRangeData().Start));
        }

        [Fact]
        public void Delay_page_applies_the_random_layout_it_previewed()
        {
            var groups = new[] { Group(1, 0, 1), Group(2, 0, 2), Group(3, 4, 5) };
            // Rnd mode picks random starts using Para1 and Para2 while previewing in the timeline.
            var context = new EditDelayDataContext { Mode = EffectLibraryApplyDelayMode.Rnd, Para1 = 0, Para2 = 10 }.SetVGroups(groups);

            context.ApplyInTimeline();
            var previewed = groups.Select(g => g.GetTimeRangeData().Start).ToArray();
            // ApplyFinal keeps the layout that was previewed instead of drawing new random values.
            context.ApplyFinal();
            Assert.Equal(previewed, groups.Select(g => g.GetTimeRangeData().Start));
        }
    }
}
