// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface DocumentWindow
    {
        Selection Selection { get; }
        View View { get; }
        Presentation Presentation { get; }
        Panes Panes { get; }
        int HWND { get; }
        int PointsToScreenPixelsX(float Points);
        int PointsToScreenPixelsY(float Points);
        void Activate();
    }
}
