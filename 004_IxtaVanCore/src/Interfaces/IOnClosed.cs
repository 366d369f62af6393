/*
 * Contract for objects that are notified through OnClose.
 */
namespace IxtaVan.Core.Interfaces;

public interface IOnClosed
{
    void OnClose();
}
