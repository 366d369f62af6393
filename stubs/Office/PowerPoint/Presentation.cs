// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Presentation
    {
        string Name { get; }
        string FullName { get; }
        Slides Slides { get; }
        Microsoft.Vbe.Interop.VBProject VBProject { get; }
        DocumentWindows Windows { get; }
    }
}
