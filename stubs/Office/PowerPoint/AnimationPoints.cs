// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using System.Collections;
namespace Microsoft.Office.Interop.PowerPoint
{
    public interface AnimationPoints : IEnumerable
    {
        AnimationPoint Add(int Index = -1);
    }

    public interface AnimationPoint
    {
        string Formula { get; set; }
        float Time { get; set; }
        object Value { get; set; }
    }
}
