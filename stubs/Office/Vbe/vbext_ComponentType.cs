// Stand-in for the VBA extensibility interop assembly Microsoft.Vbe.Interop (see stubs/Office/README.md).
namespace Microsoft.Vbe.Interop
{
    /// <summary>Official numeric values.</summary>
    public enum vbext_ComponentType
    {
        vbext_ct_StdModule = 1,
        vbext_ct_ClassModule = 2,
    }
}
