// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using System.Collections;
using Microsoft.Office.Core;
namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Shapes : IEnumerable
    {
        int Count { get; }
        Shape this[object Index] { get; }
        FreeformBuilder BuildFreeform(MsoEditingType editingType, float x1, float y1);
    }
}
