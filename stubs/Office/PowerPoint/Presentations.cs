// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using System.Collections;
namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// PowerPoint's Presentations also has Add, Count and Item.
    /// </summary>
    public interface Presentations : IEnumerable
    {
        Presentation Open(string FileName, Microsoft.Office.Core.MsoTriState ReadOnly = Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState Untitled = Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState WithWindow = Microsoft.Office.Core.MsoTriState.msoTrue);
    }
}
