// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using System.Collections;
namespace Microsoft.Office.Interop.PowerPoint
{
    public interface DocumentWindows : IEnumerable
    {
        /// <summary>1-based.</summary>
        dynamic _Index(int index);
    }
}
