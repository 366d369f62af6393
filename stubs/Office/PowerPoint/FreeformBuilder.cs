// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using Microsoft.Office.Core;
namespace Microsoft.Office.Interop.PowerPoint
{
    public interface FreeformBuilder
    {
        void AddNodes(MsoSegmentType segmentType, MsoEditingType editingType, float x1, float y1, float x2 = 0, float y2 = 0, float x3 = 0, float y3 = 0);
        Shape ConvertToShape();
    }
}
