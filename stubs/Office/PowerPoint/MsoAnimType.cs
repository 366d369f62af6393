// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>Official numeric values.</summary>
    public enum MsoAnimType
    {
        msoAnimTypeMixed = -2,
        msoAnimTypeNone = 0,
        msoAnimTypeMotion = 1,
        msoAnimTypeColor = 2,
        msoAnimTypeScale = 3,
        msoAnimTypeRotation = 4,
        msoAnimTypeProperty = 5,
        msoAnimTypeCommand = 6,
        msoAnimTypeFilter = 7,
        msoAnimTypeSet = 8,
    }
}
