/*
 * Declares an empty class that, unlike its neighbors, has no base view model.
 */
namespace IxtaVan.Desktop.ViewModels.UserCenter
{
    public class ClientServiceViewModel
    {
    }
}
