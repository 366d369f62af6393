// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Slide
    {
        /// <summary>The Presentation that holds the slide.</summary>
        object Parent { get; }
        Shapes Shapes { get; }
        int SlideID { get; }
        int SlideIndex { get; }
        int SlideNumber { get; }
        TimeLine TimeLine { get; }
        Tags Tags { get; }
        CustomerData CustomerData { get; }
        Master Master { get; }
        CustomLayout CustomLayout { get; set; }
        SlideShowTransition SlideShowTransition { get; }
        Microsoft.Office.Core.MsoTriState DisplayMasterShapes { get; set; }
        SlideRange NotesPage { get; }
        void Export(string FileName, string FilterName, int ScaleWidth = 0, int ScaleHeight = 0);
        void Select();
    }
}
