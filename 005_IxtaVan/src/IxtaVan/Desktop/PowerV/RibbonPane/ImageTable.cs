/*
 * A container holding a single AddIn reference, with no other state or behaviour.
 */
#nullable disable


namespace IxtaVan.Desktop.PowerV.RibbonPane
{
    /// <summary>
    /// Represents a table of images associated with a custom PowerPoint ribbon.
    /// </summary>
    public class ImageTable
    {
        public AddIn AddIn { get; set; }
    }
}
