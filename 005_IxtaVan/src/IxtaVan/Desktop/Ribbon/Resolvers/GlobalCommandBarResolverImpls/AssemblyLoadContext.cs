/*
 * Carries two maps from DLL file name to full path: one for dependencies loaded by path and one
 * for entry points to compose. Both start empty, so callers can add entries at once.
 */
using System.Collections.Generic;

namespace IxtaVan.Desktop.Ribbon.Resolvers.GlobalCommandBarResolverImpls;

public class AssemblyLoadContext
{
    public Dictionary<string, string> AllAssemblies { get; set; }
    public Dictionary<string, string> EntryPoints { get; set; }


    public AssemblyLoadContext()
    {
        AllAssemblies = new Dictionary<string, string>();
        EntryPoints = new Dictionary<string, string>();
    }
}
