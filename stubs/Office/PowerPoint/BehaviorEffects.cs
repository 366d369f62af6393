// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using Microsoft.Office.Core;
namespace Microsoft.Office.Interop.PowerPoint
{
    public interface FilterEffect
    {
        MsoTriState Reveal { get; set; }
        MsoAnimFilterEffectSubtype Subtype { get; set; }
        MsoAnimFilterEffectType Type { get; set; }
    }

    public interface MotionEffect
    {
        float ByX { get; set; }
        float ByY { get; set; }
        float FromX { get; set; }
        float FromY { get; set; }
        float ToX { get; set; }
        float ToY { get; set; }
        string Path { get; set; }
    }

    public interface PropertyEffect
    {
        object From { get; set; }
        object To { get; set; }
        MsoAnimProperty Property { get; set; }
        AnimationPoints Points { get; }
    }

    public interface RotationEffect
    {
        float By { get; set; }
        float From { get; set; }
        float To { get; set; }
    }

    public interface ScaleEffect
    {
        float ByX { get; set; }
        float ByY { get; set; }
        float FromX { get; set; }
        float FromY { get; set; }
        float ToX { get; set; }
        float ToY { get; set; }
    }

    public interface SetEffect
    {
        MsoAnimProperty Property { get; set; }
        object To { get; set; }
    }
}
