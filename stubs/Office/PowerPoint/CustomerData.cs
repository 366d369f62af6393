// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using System.Collections;
using Microsoft.Office.Core;
namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>The custom XML parts kept with a slide; enumerates CustomXMLPart.</summary>
    public interface CustomerData : IEnumerable
    {
        CustomXMLPart this[string Id] { get; }
        CustomXMLPart Add();
        void Delete(string Id);
    }
}
