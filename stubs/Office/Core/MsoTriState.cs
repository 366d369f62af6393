// Stand-in for Office's interop assembly Microsoft.Office.Core (see stubs/Office/README.md).
namespace Microsoft.Office.Core
{
    /// <summary>Official numeric values.</summary>
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
        msoTriStateMixed = -2,
    }
}
