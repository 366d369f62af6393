namespace IxtaVan.Theme.Models
{
    /// <summary>
    /// The kind of effect an Anyi view model wraps.
    /// </summary>
    public enum AnyiEffectWarpType
    {
        Single,
    }
}
