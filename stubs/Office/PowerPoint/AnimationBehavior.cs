// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface AnimationBehavior
    {
        FilterEffect FilterEffect { get; }
        MotionEffect MotionEffect { get; }
        PropertyEffect PropertyEffect { get; }
        RotationEffect RotationEffect { get; }
        ScaleEffect ScaleEffect { get; }
        SetEffect SetEffect { get; }
        Timing Timing { get; }
        MsoAnimType Type { get; set; }
        void Delete();
    }
}
