/*
 * Base contract for tabs, made up only of an ID.
 */
namespace IxtaVan.Core.Plugin.Commands;

public interface ITab
{
    string ID { get; }
}
