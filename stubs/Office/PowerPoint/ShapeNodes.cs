// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using System.Collections;
using Microsoft.Office.Core;
namespace Microsoft.Office.Interop.PowerPoint
{
    public interface ShapeNodes : IEnumerable
    {
        int Count { get; }
        /// <summary>1-based.</summary>
        ShapeNode this[int index] { get; }
        void SetPosition(int Index, float X1, float Y1);
    }

    public interface ShapeNode
    {
        /// <summary>A 1-based [node, 1 = x | 2 = y] array.</summary>
        dynamic Points { get; }
        MsoSegmentType SegmentType { get; }
    }
}
