// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using System.Collections;
using Microsoft.Office.Core;
namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// PowerPoint's Shapes also has AddPicture, AddTable and more, not declared here.
    /// </summary>
    public interface Shapes : IEnumerable
    {
        int Count { get; }
        Shape this[object Index] { get; }
        Application Application { get; }
        FreeformBuilder BuildFreeform(MsoEditingType editingType, float x1, float y1);
        Shape AddShape(MsoAutoShapeType Type, float Left, float Top, float Width, float Height);
        Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height);
        Shape AddLine(float BeginX, float BeginY, float EndX, float EndY);
        ShapeRange Paste();
    }
}
