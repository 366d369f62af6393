// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using Microsoft.Office.Core;
namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Shape
    {
        float Left { get; }
        float Top { get; }
        float Width { get; }
        float Height { get; }
        float Rotation { get; }
        int Id { get; }
        string Name { get; }
        Tags Tags { get; }
        MsoTriState Visible { get; set; }
        ShapeNodes Nodes { get; }
        MsoShapeType Type { get; }
        void Select(MsoTriState Replace = MsoTriState.msoTrue);
    }
}
