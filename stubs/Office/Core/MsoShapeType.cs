// Stand-in for Office's interop assembly Microsoft.Office.Core (see stubs/Office/README.md).
namespace Microsoft.Office.Core
{
    /// <summary>Official numeric values.</summary>
    public enum MsoShapeType
    {
        msoAutoShape = 1,
        msoFreeform = 5,
        msoGroup = 6,
        msoLinkedPicture = 11,
        msoPicture = 13,
        msoTextBox = 17,
    }
}
