// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>Official numeric values.</summary>
    public enum MsoAnimProperty
    {
        msoAnimNone = 0,
        msoAnimX = 1,
        msoAnimY = 2,
        msoAnimWidth = 3,
        msoAnimHeight = 4,
        msoAnimOpacity = 5,
        msoAnimRotation = 6,
        msoAnimVisibility = 8,
    }
}
