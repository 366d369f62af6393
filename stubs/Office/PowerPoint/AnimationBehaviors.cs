// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using System.Collections;
namespace Microsoft.Office.Interop.PowerPoint
{
    public interface AnimationBehaviors : IEnumerable
    {
        int Count { get; }
        /// <summary>1-based.</summary>
        AnimationBehavior this[int index] { get; }
        AnimationBehavior Add(MsoAnimType Type, int Index = -1);
    }
}
