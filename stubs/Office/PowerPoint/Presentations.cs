// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using System.Collections;
namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Presentations : IEnumerable
    {
    }
}
