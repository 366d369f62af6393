// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using Microsoft.Office.Core;
namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Timing
    {
        float Accelerate { get; set; }
        float Decelerate { get; set; }
        float Duration { get; set; }
        float Speed { get; set; }
        float TriggerDelayTime { get; set; }
        MsoAnimTriggerType TriggerType { get; set; }
        float BounceEndIntensity { get; set; }
        MsoTriState AutoReverse { get; set; }
        MsoTriState BounceEnd { get; set; }
        MsoTriState RewindAtEnd { get; set; }
        MsoTriState SmoothEnd { get; set; }
        MsoTriState SmoothStart { get; set; }
        int RepeatCount { get; set; }
    }
}
