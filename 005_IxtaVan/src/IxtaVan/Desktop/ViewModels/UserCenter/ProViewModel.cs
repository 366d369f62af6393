/*
 * Declares an empty member view model that adds nothing to BaseViewModel.
 */
namespace IxtaVan.Desktop.ViewModels.UserCenter
{
    public class ProViewModel:BaseViewModel
    {
    }
}
