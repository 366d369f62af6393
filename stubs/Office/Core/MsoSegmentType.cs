// Stand-in for Office's interop assembly Microsoft.Office.Core (see stubs/Office/README.md).
namespace Microsoft.Office.Core
{
    /// <summary>Official numeric values.</summary>
    public enum MsoSegmentType
    {
        msoSegmentLine = 0,
        msoSegmentCurve = 1,
    }
}
