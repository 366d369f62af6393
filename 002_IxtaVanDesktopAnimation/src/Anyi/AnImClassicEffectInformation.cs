/*
 * The other half of AnImClassicEffect: the recorded animation that applying the effect replays.
 */
namespace IxtaVan.Desktop.Animation.Anyi
{
    public partial class AnImClassicEffect
    {
        public Core.Animation.EffectInformation EffectInformation { get; set; }
    }
}
