/*
 * Turns the plugin command catalogue into VSTO designer ribbon objects. Resolve walks the tabs,
 * each tab builds its groups, and each group builds its items, recursing through children so split
 * buttons and menus hold nested controls. Every created control keeps its catalogue object in Tag.
 * Shared static click handlers read that Tag back to invoke the command, so they need no
 * per-control state.
 */
using IxtaVan.Core.Plugin;
using IxtaVan.Core.Plugin.Commands;
using IxtaVan.Desktop;
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.Ribbon;
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Office.Tools.Ribbon;
using RibbonControl = Microsoft.Office.Tools.Ribbon.RibbonControl;
using RibbonControlEventArgs = Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs;
using Microsoft.Office.Core;

namespace IxtaVan.VSTO.Commands
{
    public static class RibbonResolver
    {
        /// <summary>
        /// Large controls get Environment.NewLine appended, so "Copy" becomes "Copy\r\n"; small
        /// ones keep the name unchanged. DorlatraXmlRibbon applies the same rule to its labels.
        /// </summary>
        private static string ConvertValidLabel(string originName, bool isLarge)
        {
            if (!isLarge)
                return originName;
            return originName + Environment.NewLine;
        }

        /// <summary>
        /// Tabs are added in the order the enumeration yields them, and each tab is fully built,
        /// groups and items included, before it is added.
        /// </summary>
        public static void Resolve(RibbonFactory factory, RibbonBase ribbon, IEnumerable<ICommandTab> tabs)
        {
            foreach (var item in tabs)
            {
                ribbon.Tabs.Add(CreateRibbonTab(factory, item));
            }
        }

        private static RibbonTab CreateRibbonTab(RibbonFactory factory, ICommandTab tab)
        {
            var rt = factory.CreateRibbonTab();
            rt.Tag = tab;
            rt.ControlId.ControlIdType = RibbonControlIdType.Custom;
            rt.Name = tab.ID;
            var str = new System.Text.StringBuilder();
            // The loop runs once, so the builder holds the sparkle prefix, the tab name and one
            // trailing line break.
            for (int i = 0; i < 1; i++)
            {
                str.AppendLine("✨" + tab.Name);
            }
            // Drops the two characters of the trailing "\r\n" that AppendLine added: for a tab
            // named "Home", "✨Home\r\n" has length 7 and Substring(0, 5) yields "✨Home".
            rt.Label = str.ToString().Substring(0, str.Length - 2);
            rt.ResumeLayout(false);
            rt.PerformLayout();

            foreach (var group in tab.Groups)
            {
                rt.Groups.Add(CreateRibbonGroup(factory, group));
            }

            rt.SuspendLayout();
            return rt;
        }

        private static Microsoft.Office.Tools.Ribbon.RibbonGroup CreateRibbonGroup(RibbonFactory factory, ICommandGroup group)
        {
            var gp = factory.CreateRibbonGroup();
            gp.Name = group.ID;
            gp.Tag = group;
            gp.Label = group.Name;
            gp.ResumeLayout(false);
            gp.PerformLayout();
            // A dialog launcher is added only when the group has a More command; its screen tip is
            // that command's name and its clicks go to GroupMoreClick.
            if (group.More != null)
            {
                var more = factory.CreateRibbonDialogLauncher();
                more.ScreenTip = group.More.Name;
                gp.DialogLauncher = more;
                gp.DialogLauncherClick += GroupMoreClick;
            }

            foreach (var item in group.Items)
            {
                gp.Items.Add(CreateRibbonControl(factory, item));
            }

            return gp;
        }

        private static RibbonControl CreateRibbonControl(RibbonFactory factory, ICommandItem item)
        {
            // Items without children become plain buttons. Items with children become split
            // buttons, or menus when IsMenu is set. Children are built recursively by the same
            // rules.
            if (!item.HasChildren)
            {
                var button = factory.CreateRibbonButton();
                button.Visible = item.Visible;
                button.Name = item.ID;
                button.Tag = item;
                button.Label = ConvertValidLabel(item.Name, item.IsLargeIcon);
                if (!item.NoIcon)
                {
                    button.ShowImage = true;
                    button.Image = GetImage(item);
                }
                button.SuperTip = item.Description;
                button.ScreenTip = item.Name;
                if (item.IsLargeIcon)
                    button.ControlSize = RibbonControlSize.RibbonControlSizeLarge;

                button.Click += ButtonClick;
                return button;
            }
            else if (!item.IsMenu)
            {
                var button = factory.CreateRibbonSplitButton();
                // Children are created and added before the split button's own properties are set;
                // both the split part and each child button route clicks through ButtonClick.
                foreach (var item1 in item.Children)
                {
                    button.Items.Add(CreateRibbonControl(factory, item1));
                }
                button.Visible = item.Visible;
                button.Name = item.ID;
                button.Tag = item;
                button.Label = ConvertValidLabel(item.Name, item.IsLargeIcon);
                if (!item.NoIcon)
                {
                    button.Image = GetImage(item);
                }
                button.SuperTip = item.Description;
                button.ScreenTip = item.Name;
                if (item.IsLargeIcon)
                    button.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
                button.Click += ButtonClick;
                return button;
            }
            else if (item.IsMenu)
            {
                var menu = factory.CreateRibbonMenu();
                foreach (var item1 in item.Children)
                {
                    menu.Items.Add(CreateRibbonControl(factory, item1));
                }
                menu.Visible = item.Visible;
                menu.Name = item.ID;
                menu.Tag = item;
                menu.Label = ConvertValidLabel(item.Name, item.IsLargeIcon);
                // Menus always show an image; NoIcon only skips loading the item's icon.
                if (item.NoIcon)
                {
                    menu.ShowImage = true;
                }
                else
                {
                    menu.ShowImage = true;
                    menu.Image = GetImage(item);
                }

                menu.SuperTip = item.Description;
                menu.ScreenTip = item.Name;

                if (item.IsLargeIcon)
                    menu.ControlSize = RibbonControlSize.RibbonControlSizeLarge;

                // Menus get no click handler, so only their child controls run commands.
                return menu;
            }
            throw new NullReferenceException("Analyze Failed");
        }

        private static void ButtonClick(object sender, RibbonControlEventArgs e)
        {
            // Both checks return silently, so a control whose Tag isn't an ICommandItem does
            // nothing when clicked.
            if (!(sender is RibbonControl button)) return;
            if (!(button.Tag is ICommandItem item)) return;
            item.Invoke();
        }

        private static void GroupMoreClick(object sender, RibbonControlEventArgs e)
        {
            if (!(sender is RibbonGroup group)) return;
            // The Tag must be the concrete CommandGroup type here, not just ICommandGroup, for the
            // More command to run.
            if (!(group.Tag is CommandGroup commandGroup)) return;
            if (commandGroup.More == null) return;
            commandGroup.More.Invoke();
        }

        /// <summary>
        /// Icon bytes come from MemberHelper and are turned into a System.Drawing image by
        /// ImageHelper.
        /// </summary>
        private static Image GetImage(IMember member)
        {
            return ImageHelper.CreateImage(MemberHelper.GetIconBytes(member));
        }
    }
}
