// Stand-in for Office's interop assembly Microsoft.Office.Core: RibbonX (see stubs/Office/README.md).
namespace Microsoft.Office.Core
{
    /// <summary>What Office asks an add-in for its ribbon markup.</summary>
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>The control a ribbon callback is about.</summary>
    public interface IRibbonControl
    {
        string Tag { get; }
    }

    /// <summary>The loaded ribbon, handed to the onLoad callback.</summary>
    public interface IRibbonUI
    {
        void Invalidate();

        void InvalidateControl(string ControlID);
    }

    /// <summary>Official numeric values.</summary>
    public enum RibbonControlSize
    {
        RibbonControlSizeRegular = 0,
        RibbonControlSizeLarge = 1,
    }
}
