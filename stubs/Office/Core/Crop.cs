// Stand-in for Office's interop assembly Microsoft.Office.Core (see stubs/Office/README.md).
namespace Microsoft.Office.Core
{
    public interface Crop
    {
        float PictureWidth { get; set; }
        float PictureHeight { get; set; }
        float PictureOffsetX { get; set; }
        float PictureOffsetY { get; set; }
        float ShapeWidth { get; set; }
        float ShapeHeight { get; set; }
        float ShapeLeft { get; set; }
        float ShapeTop { get; set; }
    }

    /// <summary>Official numeric values.</summary>
    public enum MsoFillType
    {
        msoFillMixed = -2,
        msoFillSolid = 1,
        msoFillPatterned = 2,
        msoFillGradient = 3,
        msoFillTextured = 4,
        msoFillBackground = 5,
        msoFillPicture = 6,
    }
}
