/*
 * Declares an empty task view model that adds nothing to BaseViewModel.
 */
namespace IxtaVan.Desktop.ViewModels.UserCenter
{
    public class TaskViewModel:BaseViewModel
    {
    }
}
