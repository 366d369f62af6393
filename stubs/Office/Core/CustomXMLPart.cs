// Stand-in for Office's interop assembly Microsoft.Office.Core (see stubs/Office/README.md).

namespace Microsoft.Office.Core
{
    public interface CustomXMLPart
    {
        string Id { get; }
        string XML { get; }
        CustomXMLNode DocumentElement { get; }
        bool LoadXML(string XML);
        void Delete();
    }

    public interface CustomXMLNode
    {
        string BaseName { get; }
    }
}
