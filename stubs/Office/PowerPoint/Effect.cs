// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using Microsoft.Office.Core;
namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Effect
    {
        AnimationBehaviors Behaviors { get; }
        string DisplayName { get; }
        int Index { get; }
        EffectInformation EffectInformation { get; }
        MsoAnimEffect EffectType { get; set; }
        MsoTriState Exit { get; set; }
        Shape Shape { get; set; }
        Timing Timing { get; }
        void Delete();
        void MoveAfter(Effect Effect);
        void MoveTo(int toPos);
    }

    public interface EffectInformation
    {
        MsoAnimTextUnitEffect TextUnitEffect { get; }
    }
}
