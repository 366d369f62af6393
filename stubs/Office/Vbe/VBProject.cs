// Stand-in for the VBA extensibility interop assembly Microsoft.Vbe.Interop (see stubs/Office/README.md).
using System.Collections;

namespace Microsoft.Vbe.Interop
{
    public interface VBProject
    {
        References References { get; }
        VBComponents VBComponents { get; }
        VBE VBE { get; }
    }

    public interface VBE
    {
        Window MainWindow { get; }
    }

    public interface Window
    {
        bool Visible { get; set; }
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
        VBComponent Add(vbext_ComponentType ComponentType);
    }

    public interface VBComponent
    {
        CodeModule CodeModule { get; }
        string Name { get; set; }
        vbext_ComponentType Type { get; }
        void Activate();
    }

    public interface CodeModule
    {
        int CountOfDeclarationLines { get; }
        int CountOfLines { get; }
        void DeleteLines(int StartLine, int Count = 1);
        void AddFromString(string String);
        string get_Lines(int StartLine, int Count);
        int get_ProcCountLines(string ProcName, vbext_ProcKind ProcKind);
        string get_ProcOfLine(int Line, out vbext_ProcKind ProcKind);
        int get_ProcBodyLine(string ProcName, vbext_ProcKind ProcKind);
    }
}
