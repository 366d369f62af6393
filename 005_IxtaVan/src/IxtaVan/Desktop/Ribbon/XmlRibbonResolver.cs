/*
 * Builds Office ribbon XML for a set of tabs by appending text to a caller's StringBuilder.
 * Resolve writes the customUI envelope and walks the tabs, each tab walks its groups, and each
 * group walks its items. HasChildren and IsMenu decide whether an item becomes a plain button, a
 * split button with a menu, or a menu. Every element names shared callbacks such as GetLabel,
 * GetImage and OnAction. Its tag gives its kind and its tab.group path, so a single callback can
 * tell the elements apart.
 */
using IxtaVan.Core.Plugin.Commands;
using System;
using System.Collections.Generic;
using System.Text;

namespace IxtaVan.Desktop.Ribbon;

public class XmlRibbonResolver
{

    /// <summary>
    /// Appends without clearing the builder, so a single document needs an empty builder. The
    /// onLoad callback is named Ribbon_Load.
    /// </summary>
    public static void Resolve(StringBuilder xmlSource, IEnumerable<ICommandTab> tabs)
    {
        xmlSource.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
        xmlSource.AppendLine("<customUI xmlns=\"http://schemas.microsoft.com/office/2009/07/customui\" onLoad=\"Ribbon_Load\">");
        xmlSource.AppendLine("  <ribbon>");
        xmlSource.AppendLine("    <tabs>");
        foreach (var tab in tabs)
        {
            ResolveTab(xmlSource, tab);
        }
        xmlSource.AppendLine("    </tabs>");
        xmlSource.AppendLine("  </ribbon>");
        xmlSource.AppendLine("</customUI>");
    }
    private static void ResolveTab(StringBuilder xmlBuilder, ICommandTab tab)
    {
        var ap = new XmlAttributePairs();
        ap["id"] = tab.ID;
        ap["tag"] = $"tab:{tab.ID}";
        ap["getLabel"] = "GetLabel";
        // Only the tab with exactly this ID is placed after the built-in Home tab; other tabs use
        // default placement.
        if (tab.ID == "DORLATRA_Tab")
        {
            ap["insertAfterMso"] = "TabHome";
        }
        xmlBuilder.AppendLine($"<tab  {ap}>");
        foreach (var group in tab.Groups)
        {
            ResolveGroup(xmlBuilder, group, tab.ID);
        }
        xmlBuilder.AppendLine($"</tab>");
    }
    private static void ResolveGroup(StringBuilder xmlBuilder, ICommandGroup group, string tabid)
    {
        var ap = new XmlAttributePairs();
        ap["id"] = group.ID;
        ap["getLabel"] = "GetLabel";
        ap["getImage"] = "GetImage";
        ap["tag"] = $"group:{tabid}.{group.ID}";
        xmlBuilder.AppendLine($"<group {ap}>");
        foreach (var item in group.Items)
        {
            // Items get the path "tab.group", so item X in group G of tab T is tagged
            // button:T.G.X.
            ResolveItem(xmlBuilder, item, tabid + "." + group.ID);
        }
        if (group.More != null)
        {
            var ap2 = new XmlAttributePairs();
            ap2["id"] = group.More.ID;
            ap2["getLabel"] = "GetLabel";
            ap2["onAction"] = "OnAction";
            ap2["getImage"] = "GetImage";
            ap2["tag"] = $"more:{tabid}.{group.ID}";
            // The More item becomes the small corner launcher button. Its tag is more: plus the
            // group's path and leaves out the item's own ID.
            xmlBuilder.AppendLine($"<dialogBoxLauncher >\r\n<button {ap2}/>\r\n</dialogBoxLauncher>");
        }
        xmlBuilder.AppendLine("</group>");
    }
    /// <summary>
    /// IsMenu is checked first, so a menu item counts as having children even with an empty list. A
    /// plain item needs HasChildren set and a non-empty Children list.
    /// </summary>
    static bool HasChildren(ICommandItem item)
    {
        if (item.IsMenu)
            return true;
        if (item.HasChildren == false)
            return false;
        if (item.Children == null)
            return false;
        if (item.Children.Count == 0)
            return false;
        return true;
    }
    private static void ResolveItem(StringBuilder xmlBuilder, ICommandItem item, string idpath)
    {
        if (HasChildren(item) == false)
        {
            ResolveItemWithOutChild(xmlBuilder, item, idpath);
        }
        else if (item.IsMenu == false)
        {
            ResolveButtonWithMenu(xmlBuilder, item, idpath);
        }
        else if (item.IsMenu == true)
        {
            ResolveMenuWithChunks(xmlBuilder, item, idpath);
        }
        else
            throw new NullReferenceException("Analyze Failed");
    }
    static void ResolveMenuWithChunks(StringBuilder xmlBuilder, ICommandItem item, string idpath)
    {
        // Every IsMenu item arrives here, so a menu with no children writes nothing at all.
        if (item.Children == null || item.Children.Count == 0)
            return;
        var ap = new XmlAttributePairs();
        // The menu's id is the item ID plus Menu, e.g. Shapes becomes ShapesMenu, the same id the
        // split-button form gives its inner menu.
        ap["id"] = item.ID + "Menu";
        ap["tag"] = $"menu:{idpath}.{item.ID}";
        ap["getLabel"] = "GetLabel";
        // bool.ToString gives True or False; lowering it yields the true and false values that
        // ribbon XML uses.
        ap["visible"] = item.Visible.ToString().ToLower();
        ap["getScreentip"] = "GetScreentip";
        ap["getSupertip"] = "GetSupertip";

        {
            if (item.NoIcon)
            {
                ap["showImage"] = "false";
            }
            else
            {
                ap["showImage"] = "true";
                ap["getImage"] = "GetImage";
            }
        }
        if (item.IsLargeIcon)
        {
            ap["size"] = "large";
        }
        else
        {
            ap["size"] = "normal";
        }
        xmlBuilder.AppendLine($"<menu {ap}>");
        foreach (var child in item.Children)
        {
            // Children get the parent's path without the item's ID, so child C under item X in T.G
            // is tagged button:T.G.C.
            ResolveChildItem(xmlBuilder, child, idpath);
        }
        xmlBuilder.AppendLine("</menu>");
    }
    static void ResolveButtonWithMenu(StringBuilder xmlBuilder, ICommandItem item, string idpath)
    {
        var ap2 = new XmlAttributePairs();
        // Visibility and size go on the outer splitButton, whose id is the item ID plus Header.
        // The inner button takes the item's own ID, its callbacks and its tag.
        ap2["id"] = item.ID + "Header";
        ap2["visible"] = item.Visible.ToString().ToLower();

        var ap = new XmlAttributePairs();
        ap["id"] = item.ID;
        ap["tag"] = $"button:{idpath}.{item.ID}";
        ap["onAction"] = "OnAction";
        ap["getLabel"] = "GetLabel";
        ap["getScreentip"] = "GetScreentip";
        ap["getSupertip"] = "GetSupertip";

        {
            if (item.NoIcon)
            {
                ap["showImage"] = "false";
            }
            else
            {
                ap["showImage"] = "true";
                ap["getImage"] = "GetImage";
            }
        }
        if (item.IsLargeIcon)
        {
            ap2["size"] = "large";
        }
        else
        {
            ap2["size"] = "normal";
        }
        // The first child is the clickable button that fires OnAction, and the menu of children
        // follows it.
        xmlBuilder.AppendLine($"<splitButton {ap2} >");
        xmlBuilder.AppendLine($"<button  {ap}/>");

        xmlBuilder.AppendLine("<menu id=\"" + item.ID + "Menu\">");

        foreach (var child in item.Children)
        {
            ResolveChildItem(xmlBuilder, child, idpath);
        }
        xmlBuilder.AppendLine("</menu>");
        xmlBuilder.AppendLine("</splitButton>");
    }
    static void ResolveItemWithOutChild(StringBuilder xmlBuilder, ICommandItem item, string idpath)
    {
        var ap = new XmlAttributePairs();
        ap["id"] = item.ID;
        ap["visible"] = item.Visible.ToString().ToLower();
        ap["getLabel"] = "GetLabel";
        ap["getScreentip"] = "GetScreentip";
        ap["getSupertip"] = "GetSupertip";

        {
            if (item.NoIcon)
            {
                ap["showImage"] = "false";
            }
            else
            {
                ap["showImage"] = "true";
                ap["getImage"] = "GetImage";
            }
        }
        if (item.IsLargeIcon)
        {
            ap["size"] = "large";
        }
        else
        {
            ap["size"] = "normal";
        }
        ap["onAction"] = "OnAction";
        ap["tag"] = $"button:{idpath}.{item.ID}";

        xmlBuilder.AppendLine($"<button  {ap}/>");
    }
    /// <summary>
    /// Menu entries are written like plain buttons but with no size attribute. Their own children
    /// are never walked, so nesting stops one level below the menu.
    /// </summary>
    static void ResolveChildItem(StringBuilder xmlBuilder, ICommandItem item, string idpath)
    {
        var ap = new XmlAttributePairs();
        ap["id"] = item.ID;
        ap["visible"] = item.Visible.ToString().ToLower();
        ap["getLabel"] = "GetLabel";
        ap["getScreentip"] = "GetScreentip";
        ap["getSupertip"] = "GetSupertip";
        {
            if (item.NoIcon)
            {
                ap["showImage"] = "false";
            }
            else
            {
                ap["showImage"] = "true";
                ap["getImage"] = "GetImage";
            }
        }
        ap["onAction"] = "OnAction";
        ap["tag"] = $"button:{idpath}.{item.ID}";
        xmlBuilder.AppendLine($"<button  {ap}/>");
    }
}
