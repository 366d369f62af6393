/*
 * Wraps a classic effect as one grid slot, handing it unchanged to the single-effect base and
 * adding no members.
 */
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Desktop.Animation.Anyi.Effects;
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxtaVan.Desktop.ViewModels.Anyi
{
   public class AnyiGridItemEffectViewModel:AnyiSingleEffectViewModel
    {
        public AnyiGridItemEffectViewModel(AnImClassicEffect anyiEffect) : base(anyiEffect)
        {

        }
    }
}
