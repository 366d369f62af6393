// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).

using System.Collections;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Guides : IEnumerable
    {
        int Count { get; }
        Guide Add(PpGuideOrientation Orientation, float Position);
        Guide _Index(int Index);
    }

    public interface Guide
    {
        PpGuideOrientation Orientation { get; }
        float Position { get; set; }
        void Delete();
    }

    public enum PpGuideOrientation
    {
        ppHorizontalGuide = 1,
        ppVerticalGuide = 2,
    }
}
