/*
 * Contract for reporting a titled notice with an arbitrary message object.
 */
namespace IxtaVan.Core.Interfaces;

public interface IErrorReporter
{
    void Notice(string title, object message);
}
