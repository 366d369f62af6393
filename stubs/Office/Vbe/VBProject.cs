// Stand-in for the VBA extensibility interop assembly Microsoft.Vbe.Interop (see stubs/Office/README.md).
using System.Collections;

namespace Microsoft.Vbe.Interop
{
    public interface VBProject
    {
        References References { get; }
        VBComponents VBComponents { get; }
    }

    public interface References
    {
        Reference AddFromGuid(string Guid, int Major, int Minor);
    }

    public interface Reference
    {
    }

    public interface VBComponents : IEnumerable
    {
        int Count { get; }
        VBComponent Item(object index);
        VBComponent Import(string FileName);
    }

    public interface VBComponent
    {
        CodeModule CodeModule { get; }
        string Name { get; set; }
        vbext_ComponentType Type { get; }
    }

    public interface CodeModule
    {
        int CountOfDeclarationLines { get; }
        int CountOfLines { get; }
        string get_Lines(int StartLine, int Count);
        int get_ProcCountLines(string ProcName, vbext_ProcKind ProcKind);
        string get_ProcOfLine(int Line, out vbext_ProcKind ProcKind);
        int get_ProcBodyLine(string ProcName, vbext_ProcKind ProcKind);
    }
}
