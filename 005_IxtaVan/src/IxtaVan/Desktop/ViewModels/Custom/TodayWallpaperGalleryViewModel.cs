/*
 * Defines a gallery view model that holds no state and runs no code when built.
 */
using IxtaVan.Core;
using System.Text.Json;

namespace IxtaVan.Desktop.ViewModels.Custom;

public class TodayWallpaperGalleryViewModel : BaseViewModel
{
    public TodayWallpaperGalleryViewModel()
    {

    }

    private void Download()
    {

    }
}
