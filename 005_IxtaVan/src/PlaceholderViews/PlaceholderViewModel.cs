/*
 * Declares an empty internal view model that inherits only BaseViewModel behavior.
 */
using IxtaVan.Desktop.ViewModels;

namespace PlaceholderViews
{
    internal class PlaceholderViewModel : BaseViewModel
    {
    }
}
