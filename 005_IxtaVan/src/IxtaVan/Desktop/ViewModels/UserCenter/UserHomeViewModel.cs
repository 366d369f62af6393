/*
 * Declares an empty user-center home view model with only base behavior.
 */
namespace IxtaVan.Desktop.ViewModels.UserCenter
{
    public class UserHomeViewModel:BaseViewModel
    {
    }
}
