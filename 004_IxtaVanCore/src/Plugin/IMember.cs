/*
 * Base contract that gives a command element a settable Name.
 */
namespace IxtaVan.Core.Plugin;
public interface IMember
{ 
    string Name { get; set; }
}
