/*
 * TorriTro.OneScreen: the screen layout. A SingleScreen holds one monitor's bounds in device
 * pixels (Raw*), its own scale factor (RawDPI, 1 at 96 DPI, as saved per monitor) and the primary
 * screen's scale factor (PrimaryDPI, the one WPF uses for window coordinates). DPI* are the same
 * bounds in WPF window units (device pixels / PrimaryDPI). UniScreen holds all screens.
 */
using System;
using System.Linq;

namespace TorriTro.OneScreen
{
    public class SingleScreen
    {
        public int RawLeft { get; set; }

        public int RawTop { get; set; }

        public int RawWidth { get; set; }

        public int RawHeight { get; set; }

        public float RawDPI { get; set; } = 1;

        public float PrimaryDPI { get; set; } = 1;

        public string DeviceID { get; set; }

        public bool IsPrimary { get; set; }

        private float Primary => PrimaryDPI > 0 ? PrimaryDPI : 1;

        public double DPILeft => RawLeft / Primary;

        public double DPITop => RawTop / Primary;

        public double DPIWidth => RawWidth / Primary;

        public double DPIHeight => RawHeight / Primary;

        public override string ToString() =>
            $"{DeviceID} raw {RawLeft},{RawTop} {RawWidth}x{RawHeight} dpi {RawDPI} primary dpi {PrimaryDPI}{(IsPrimary ? " (primary)" : "")}";
    }

    public class UniScreen
    {
        public double PrimaryDPI { get; set; } = 1;

        public SingleScreen[] Screens { get; set; } = new SingleScreen[0];

        /// <summary>
        /// True when the rectangle, given in WPF window units, overlaps one of the screens.
        /// </summary>
        public bool IsWindowInScreen(Win32.RECTF rect)
        {
            double scale = PrimaryDPI > 0 ? PrimaryDPI : 1;
            foreach (var screen in Screens)
            {
                double left = Math.Max(rect.Left * scale, screen.RawLeft);
                double top = Math.Max(rect.Top * scale, screen.RawTop);
                double right = Math.Min(rect.Right * scale, screen.RawLeft + screen.RawWidth);
                double bottom = Math.Min(rect.Bottom * scale, screen.RawTop + screen.RawHeight);
                if (right > left && bottom > top) return true;
            }
            return false;
        }

        public override string ToString() =>
            $"primary dpi {PrimaryDPI}{Environment.NewLine}{string.Join(Environment.NewLine, Screens.Select(s => s.ToString()))}";
    }
}
