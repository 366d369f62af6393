// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).

using System.Collections;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>Official numeric values.</summary>
    public enum PpSaveAsFileType
    {
        ppSaveAsDefault = 11,
        ppSaveAsOpenXMLPresentation = 24,
        ppSaveAsOpenXMLPresentationMacroEnabled = 25,
        ppSaveAsPDF = 32,
    }

    public enum PpEntryEffect
    {
        /// <summary>
        /// Office's PpEntryEffect has many more transition effects, among them ppEffectMixed (-2);
        /// only ppEffectNone is defined here.
        /// </summary>
        ppEffectNone = 0,
    }

    public enum PpMouseActivation
    {
        ppMouseClick = 1,
        ppMouseOver = 2,
    }

    public enum PpSelectionType
    {
        ppSelectionNone = 0,
        ppSelectionSlides = 1,
        ppSelectionShapes = 2,
        ppSelectionText = 3,
    }

    public interface PageSetup
    {
        float SlideWidth { get; set; }
        float SlideHeight { get; set; }
    }

    /// <summary>
    /// PowerPoint's SectionProperties also has methods such as AddSection, Rename and Delete, not
    /// declared here.
    /// </summary>
    public interface SectionProperties
    {
        int Count { get; }
        string Name(int sectionIndex);
        int FirstSlide(int sectionIndex);
        int SlidesCount(int sectionIndex);
    }

    public interface Designs : IEnumerable
    {
        int Count { get; }
    }

    public interface Design
    {
        Master SlideMaster { get; }
        void Delete();
    }

    public interface Master
    {
        CustomLayouts CustomLayouts { get; }
        float Width { get; }
        float Height { get; }
        Guides Guides { get; }
    }

    public interface CustomLayouts : IEnumerable
    {
        int Count { get; }
    }

    public interface CustomLayout
    {
        string Name { get; set; }
        TimeLine TimeLine { get; }
        void Delete();
    }

    public interface SlideShowTransition
    {
        MsoTriState Hidden { get; set; }
        PpEntryEffect EntryEffect { get; set; }
        float Duration { get; set; }
    }

    public interface Pane
    {
        void Activate();
    }

    public interface Panes
    {
        int Count { get; }
        Pane this[int Index] { get; }
    }
}
