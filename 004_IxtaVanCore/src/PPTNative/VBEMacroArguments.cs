/*
 * Carries the VBA project a macro works on, fixed at construction.
 */
using Microsoft.Vbe.Interop;

namespace IxtaVan.Core.PPTNative
{
    public class VBEMacroArguments
    {
        public VBProject VBProject { get; private set; }

        public VBEMacroArguments(VBProject vbproject)
        {
            VBProject = vbproject;
        }
    }
}
