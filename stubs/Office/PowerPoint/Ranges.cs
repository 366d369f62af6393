// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using System.Collections;
namespace Microsoft.Office.Interop.PowerPoint
{
    public interface ShapeRange : IEnumerable
    {
        int Count { get; }
        Shape this[object Index] { get; }
        void MergeShapes(Microsoft.Office.Core.MsoMergeCmd MergeCmd, Shape PrimaryShape = null);
    }

    public interface SlideRange : IEnumerable
    {
        int Count { get; }
        /// <summary>1-based.</summary>
        Slide this[object Index] { get; }
        Shapes Shapes { get; }
    }

    public interface Slides : IEnumerable
    {
        int Count { get; }
        /// <summary>
        /// Int only here; PowerPoint's Slides.Item also accepts a slide name.
        /// </summary>
        Slide this[int Index] { get; }
        Slide FindBySlideID(int SlideID);
    }
}
