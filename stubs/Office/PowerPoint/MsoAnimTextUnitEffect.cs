// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>Official numeric values.</summary>
    public enum MsoAnimTextUnitEffect
    {
        msoAnimTextUnitEffectByParagraph = 0,
        msoAnimTextUnitEffectByCharacter = 1,
    }
}
