// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>Name/value tags of a slide or shape; indexes are 1-based, a missing name reads as "".</summary>
    public interface Tags
    {
        int Count { get; }
        string this[string Name] { get; }
        void Add(string Name, string Value);
        void Delete(string Name);
        string Name(int Index);
    }
}
