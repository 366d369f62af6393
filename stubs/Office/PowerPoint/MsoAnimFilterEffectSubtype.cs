// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>Official numeric values.</summary>
    public enum MsoAnimFilterEffectSubtype
    {
        msoAnimFilterEffectSubtypeNone = 0,
    }
}
