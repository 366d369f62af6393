/*
 * One monitor as saved in hardware.db: id (1-based, in Screen.AllScreens order), its scale factor,
 * the slide-show offsets and whether it is the primary monitor. Built here in Core: IxtaVan.Desktop
 * and GarroRio both read it.
 */
namespace IxtaVan.Desktop.Models
{
    public class MonitorInfo
    {
        public int Id { get; set; }

        /// <summary>The monitor's index as the desktop's monitor service records it.</summary>
        public int Index { get; set; }

        public string DeviceID { get; set; }

        public double DPI { get; set; }

        public double OffsetX { get; set; }

        public double OffsetY { get; set; }

        public bool IsPrimary { get; set; }
    }
}
