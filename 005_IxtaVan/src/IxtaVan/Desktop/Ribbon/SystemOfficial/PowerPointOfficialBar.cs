/*
 * Holds a fixed table of built-in host commands as code and display-name pairs, filled once when
 * the class is first used. It answers lookups in both directions over that table. Execution always
 * passes the code to the host's ExecuteMso through Visitor and ignores tab and group. The bar adds
 * no ribbon tabs of its own.
 */
using System.Collections.Generic;
using System.Linq;
using IxtaVan.Core;
using IxtaVan.Core.Plugin;
using IxtaVan.Core.Plugin.Commands;

namespace IxtaVan.Desktop.Ribbon.SystemOfficial;

public sealed class PowerPointOfficialBar : ICommandBar
{
    /// <summary>
    /// Single shared instance; the private constructor keeps callers from building another one.
    /// </summary>
    public static readonly PowerPointOfficialBar Default;

    public List<OfficialCommandItem> Items { get; private set; }
    /// <summary>
    /// Returns a new empty list on every call, so tabs added to the result are lost.
    /// </summary>
    public IList<ICommandTab> Tabs => new List<ICommandTab>();

    private PowerPointOfficialBar()
    {
        Items = new List<OfficialCommandItem>();
    }

    /// <summary>
    /// The static constructor runs once, before Default is first used, so the table is complete
    /// before any lookup.
    /// </summary>
    static PowerPointOfficialBar()
    {
        Default = new PowerPointOfficialBar();
        Default.InitBar();
    }

    private void InitBar()
    {
        Add("PasteSpecialDialog", "选择性粘贴");
        Add("FormatPainter", "格式刷");
        Add("SlidesReuseSlides", "重用幻灯片");
        Add("ClearFormatting", "清除格式");
        Add("Strikethrough", "删除线");
        Add("ObjectsAlignLeftSmart", "左对齐");
        Add("AlignCenter", "居中");
        Add("ObjectsAlignRightSmart", "右对齐");
        Add("AlignJustify", "两端对齐");
        Add("ObjectBringToFront", "置于顶层");
        Add("ObjectSendToBack", "置于底层");
        Add("ObjectBringForward", "上移一层");
        Add("ObjectSendBackward", "下移一层");
        Add("ObjectsUngroup", "取消组合");
        // Codes may repeat, and this one also appears earlier in the list. Lookups use
        // FirstOrDefault, so the first matching entry wins.
        Add("ObjectsAlignLeftSmart", "左对齐");
        Add("ObjectsAlignCenterHorizontalSmart", "水平居中");
        Add("ObjectsAlignRightSmart", "右对齐");
        Add("ObjectsAlignTopSmart", "顶端对齐");
        Add("ObjectsAlignMiddleVerticalSmart", "垂直居中");
        Add("ObjectsAlignBottomSmart", "底端对齐");
        Add("AlignDistributeHorizontally", "横向分布");
        Add("AlignDistributeVertically", "纵向分布");
        Add("ObjectFormatDialog", "设置对象格式");
        Add("ReplaceDialog", "替换");
        Add("FontsReplaceFonts", "替换字体");
        Add("SelectionPane", "选择窗格");
        Add("SlideBackgroundFormatDialog", "设置背景格式");
        Add("AnimationPreview", "预览");
        Add("AnimationCustom", "动画窗格");
        Add("AnimationPainter", "动画刷");
        Add("SlideShowFromBeginning", "从头开始");
        Add("SlideShowFromCurrent", "从当前幻灯片开始");
        Add("SlideShowRehearseTimings", "排练计时");
        Add("ViewSlideMasterView", "幻灯片母版");
        Add("MacroPlay", "宏");
        Add("VisualBasic", "Visual Basic");
        Add("ComAddInsDialog", "COM 加载项");
        Add("ObjectEditPoints", "编辑顶点");
        Add("EyedropperFill", "形状填充取色器");
        Add("EyedropperOutline", "形状轮廓取色器");
        Add("EyedropperFillText", "字体填充取色器");
        Add("EyedropperOutlineText", "字体轮廓取色器");
        Add("GuidesShowHide", "参考线开关");
        Add("ShapesUnion", "布尔结合");
        Add("ShapesCombine", "布尔组合");
        Add("ShapesFragment", "布尔拆分");
        Add("ShapesIntersect", "布尔相交");
        Add("ShapesSubtract", "布尔剪除");
    }

    void Add(string code, string name)
    {
        Items.Add(new OfficialCommandItem {ID = code, Name = name});
    }

    /// <summary>
    /// tabName and groupName are not used; only commandName reaches ExecuteMso.
    /// </summary>
    public bool ExecuteCommand(string tabName, string groupName, string commandName)
    {
        bool r = false;
        Visitor.RunMacroForPresentation(args =>
        {
            args.Application.CommandBars.ExecuteMso(commandName);
            // r becomes true only if the callback has run past ExecuteMso before
            // RunMacroForPresentation returns; otherwise the method reports false.
            r = true;
        });
        return r;
    }

    /// <summary>
    /// Maps a code to its display name. For example, "FormatPainter" gives its table name, while an
    /// unknown or null code gives string.Empty rather than null.
    /// </summary>
    public string GetButtonName(string functionCode)
    {
        var item = Items.FirstOrDefault(i => i.ID == functionCode);
        if (item == null) return string.Empty;
        return item.Name;
    }

    /// <summary>
    /// Reverse lookup by display name using ordinal string equality; an unknown name gives
    /// string.Empty.
    /// </summary>
    public string GetButtonCode(string functionName)
    {
        var item = Items.FirstOrDefault(i => i.Name == functionName);
        if (item == null) return string.Empty;
        return item.ID;
    }

    /// <summary>
    /// True only when the code is in the table; ExecuteCode does not run this check.
    /// </summary>
    public bool IsGetButtonCodeValid(string functionCode)
    {
        var item = Items.FirstOrDefault(i => i.ID == functionCode);
        return item != null;
    }

    public void ExecuteCode(string functionCode)
    {
        ExecuteCommand(null, null, functionCode);
    }

    /// <summary>
    /// Always returns an empty sequence, even though Items holds every name.
    /// </summary>
    public IEnumerable<string> GetAllFunctionName()
    {
        return Enumerable.Empty<string>();
    }
}
