// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// PowerPoint's Application also has Version, Visible and Quit, not declared here.
    /// </summary>
    public interface Application
    {
        Presentation ActivePresentation { get; }
        DocumentWindow ActiveWindow { get; }
        Presentations Presentations { get; }
        Microsoft.Office.Core.CommandBars CommandBars { get; }
        event EApplication_WindowSelectionChangeEventHandler WindowSelectionChange;
        event EApplication_SlideSelectionChangedEventHandler SlideSelectionChanged;
    }

    public delegate void EApplication_WindowSelectionChangeEventHandler(Selection Sel);

    public delegate void EApplication_SlideSelectionChangedEventHandler(SlideRange SldRange);
}
