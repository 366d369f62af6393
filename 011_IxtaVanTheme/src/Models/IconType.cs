namespace IxtaVan.Theme.Models
{
    /// <summary>
    /// Which source an icon shows: none, its vector (SVG) source or its bitmap/URL source.
    /// </summary>
    public enum IconType
    {
        None,
        SVGMode,
        URL,
    }
}
