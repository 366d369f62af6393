/*
 * Declares an empty account view model that inherits only BaseViewModel behavior.
 */
namespace IxtaVan.Desktop.ViewModels.UserCenter
{
    public class AccountViewModel:BaseViewModel
    {
    }
}
