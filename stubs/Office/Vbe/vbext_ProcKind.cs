// Stand-in for the VBA extensibility interop assembly Microsoft.Vbe.Interop (see stubs/Office/README.md).
namespace Microsoft.Vbe.Interop
{
    /// <summary>Official numeric values.</summary>
    public enum vbext_ProcKind
    {
        vbext_pk_Proc = 0,
    }
}
