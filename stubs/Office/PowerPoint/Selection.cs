// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Selection
    {
        ShapeRange ShapeRange { get; }
        PpSelectionType Type { get; }
        SlideRange SlideRange { get; }
        bool HasChildShapeRange { get; }
        ShapeRange ChildShapeRange { get; }
        void Unselect();
    }
}
