namespace IxtaVan.Desktop.Helper
{
    /// <summary>
    /// The decode size ImageHelper picks for an image, from smallest to full size.
    /// </summary>
    public enum ImageQuality
    {
        VeryLow,
        Low,
        Standard,
        High,
        Max,
    }
}
