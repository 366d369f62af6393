// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using System.Collections;
namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// PowerPoint's Sequence also has FindFirstAnimationFor, not declared here.
    /// </summary>
    public interface Sequence : IEnumerable
    {
        int Count { get; }
        Effect this[int Index] { get; }
        Effect AddEffect(Shape Shape, MsoAnimEffect effectId, MsoAnimateByLevel Level = MsoAnimateByLevel.msoAnimateLevelNone, MsoAnimTriggerType trigger = MsoAnimTriggerType.msoAnimTriggerOnPageClick, int Index = -1);
        Effect ConvertToTextUnitEffect(Effect Effect, MsoAnimTextUnitEffect unitEffect);
    }
}
