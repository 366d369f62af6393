/*
 * Declares ItemViewModel, an empty class with no members.
 */
namespace IxtaVan.Desktop.ViewModels.Commands;

	public class ItemViewModel
	{
    }
