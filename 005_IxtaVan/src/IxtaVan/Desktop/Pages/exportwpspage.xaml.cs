/*
 * A plain result holder with an export flag, two error indices and a FromLayout flag that starts
 * false.
 */
namespace IxtaVan.Desktop.Pages
{
    public class CanExportEntryResult
    {
        public bool CanExport;

        public int ErrorSlideIndex;

        public int ErrorEffectIndex;

        public bool FromLayout;

        public CanExportEntryResult()
        {
            this.FromLayout = false;
        }
    }
}
