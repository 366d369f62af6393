/*
 * Marks an empty grid slot: the container creates it with a null effect, and export skips it by
 * type.
 */
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Desktop.ViewModels.Anyi;

namespace Placeholders
{
    internal class EmptyGridItemEffectViewModel : AnyiGridItemEffectViewModel
    {
        public EmptyGridItemEffectViewModel(AnImClassicEffect anyiEffect) : base(anyiEffect)
        {

        }
    }
}
