/*
 * Checks how SessionMaskConnector maps between a slide canvas in points and a screen in mask units
 * and device pixels, using the one layout that Connector builds. Mask units are device pixels
 * divided by the screen's own scale and measured from that screen's edges, and the offsets are
 * added afterwards. The tests cover both directions: slide to screen and cursor pixel to slide.
 * UniScreen's window check is tested separately.
 */
using IxtaVan.Core.Model;
using TorriTro.OneScreen;
using Xunit;

namespace IxtaVan.Tests.DesktopViews
{
    /// <summary>TorriTro.OneScreen: slide canvas (points) &lt;-&gt; screen (mask units / pixels).</summary>
    public class OneScreenMappingTests
    {
        // A 960x540 pt slide shown at device pixels (2220, 100) .. (4140, 1180) on a second screen
        // that starts at x 1920 with scale 1.5; the primary screen's scale is 1.25.
        private static SessionMaskConnector Connector(float offsetX = 0, float offsetY = 0)
        {
            // The canvas spans 1920x1080 pixels for 960x540 points, so one point is two pixels, or
            // 4/3 mask units after dividing by 1.5.
            var canvas = new DocumentCanvas { CanvasWidth = 960, CanvasHeight = 540, Left = 2220, Top = 100, Width = 1920, Height = 1080 };
            var screen = new SingleScreen { RawLeft = 1920, RawTop = 0, RawWidth = 2880, RawHeight = 1620, RawDPI = 1.5f, PrimaryDPI = 1.25f };
            return new SessionMaskConnector(canvas, screen) { OffsetX = offsetX, OffsetY = offsetY };
        }

        [Fact]
        public void Canvas_position_and_size_are_in_the_screens_mask_units()
        {
            var c = Connector(offsetX: 3, offsetY: -2);
            // (2220 - 1920) / 1.5 = 200 units from the screen's left, plus offset 3; the top is
            // 100 / 1.5, minus 2.
            Assert.Equal(200 + 3, c.RLeft, 3);
            Assert.Equal(100 / 1.5 - 2, c.RTop, 3);
            // 1920 / 1.5 = 1280 and 1080 / 1.5 = 720: sizes are divided by the screen's scale and
            // not shifted by the offsets.
            Assert.Equal(1280, c.AWidth, 3);
            Assert.Equal(720, c.AHeight, 3);
            // ALeft adds RLeft (203) to the screen's left divided by the primary scale, 1920 /
            // 1.25 = 1536, which is the value DPILeft reports.
            Assert.Equal(1920 / 1.25 + 203, c.ALeft, 3);
            Assert.Equal(1536, c.SingleScreen.DPILeft, 3);
        }

        [Fact]
        public void Slide_rectangle_maps_to_the_screen()
        {
            var c = Connector();
            // Point 480 is half of 960, so the left lands 1280 / 2 = 640 units into the canvas; 96
            // pt wide becomes 96 * 1280 / 960 = 128, and rotation passes through unchanged.
            var r = c.TranslateToPhysicR(new RectInfo { Left = 480, Top = 270, Width = 96, Height = 54, Rotation = 30 });
            Assert.Equal(200 + 640, r.Left, 3);
            Assert.Equal(100 / 1.5 + 360, r.Top, 3);
            Assert.Equal(128, r.Width, 3);
            Assert.Equal(72, r.Height, 3);
            Assert.Equal(30, r.Rotation);
        }

        [Fact]
        public void Cursor_pixel_maps_to_slide_points()
        {
            // The inverse of the mapping above: (3180 - 2220) / 2 = 480 and (640 - 100) / 2 = 270
            // points, the slide centre.
            var p = Connector().TranslateToCanvasA((Win32.POINTF)new Win32.POINT { X = 3180, Y = 640 });
            Assert.Equal(480, p.X, 2);
            Assert.Equal(270, p.Y, 2);
        }

        [Fact]
        public void Window_on_no_screen_is_detected()
        {
            // Only the screen's raw size and the primary scale are set. The first rectangle lies
            // inside 1920x1080, and the second reaches past x 1920 and is rejected.
            var uni = new UniScreen { PrimaryDPI = 1.25, Screens = new[] { new SingleScreen { RawWidth = 1920, RawHeight = 1080 } } };
            Assert.True(uni.IsWindowInScreen(new Win32.RECTF { Left = 100, Top = 100, Right = 500, Bottom = 400 }));
            Assert.False(uni.IsWindowInScreen(new Win32.RECTF { Left = 1600, Top = 100, Right = 2000, Bottom = 400 }));
        }
    }
}
