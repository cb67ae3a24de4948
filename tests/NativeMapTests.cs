/*
 * Exercises the native map transformer and bitmap wrappers through small hand-checkable cases.
 * Most tests share one transformer whose view spans 0 to 200 by 0 to 100 world units on a 200 by
 * 100 pixel device, so one unit is one pixel and every expected point can be traced by hand. The
 * transformer tests cover world and device mapping, fitting the view to the device shape,
 * rotation, mirroring, line clipping, buffer margins and a geodetic view. The last test blits
 * through a colour key and reads the pixels back from a managed bitmap.
 */
using System;
using System.Drawing;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Map;
using SCS900MapUnmanaged;
using Xunit;

namespace SCS900Map.Tests
{
    public class NativeMapTests
    {
        private static readonly Rectangle Device = new Rectangle(0, 0, 200, 100);

        /// <summary>
        /// Each test gets a fresh transformer, because several of them set rotation, mirror or
        /// buffer state on it.
        /// </summary>
        private static GCMapTransformer Transformer()
        {
            GCMapTransformer t = new GCMapTransformer();
            t.ResetView(Device, 0, 200, 100, 0);
            return t;
        }

        private static void AssertView(GCMapTransformer t, double left, double right, double bottom, double top)
        {
            NLExtents view = t.GetViewExtent();
            Assert.Equal(left, view.Left, 9);
            Assert.Equal(right, view.Right, 9);
            Assert.Equal(bottom, view.Bottom, 9);
            Assert.Equal(top, view.Top, 9);
        }

        private static Point ToDevice(GCMapTransformer t, double x, double y)
        {
            Point p;
            t.WorldToDevice(new NLLocation(x, y), out p);
            return p;
        }

        [Fact]
        public void WorldToDeviceAndBack()
        {
            GCMapTransformer t = Transformer();
            // World y grows upward and device y grows downward, so (50, 25) lands at x 50 and y
            // 100 - 25 = 75.
            Assert.Equal(new Point(50, 75), ToDevice(t, 50, 25));
            NLLocation world;
            t.DeviceToWorld(new Point(50, 75), out world);
            Assert.Equal(50, world.x, 9);
            Assert.Equal(25, world.y, 9);
        }

        [Fact]
        public void ResetViewWidensTheViewToTheDeviceShape()
        {
            GCMapTransformer t = new GCMapTransformer();
            t.ResetView(Device, 0, 100, 100, 0);
            // A 100 by 100 view on a 2:1 device keeps its height and grows to 200 wide about its
            // centre 50, giving -50 to 150.
            AssertView(t, -50, 150, 0, 100);
        }

        [Fact]
        public void RotationPutsTheDirectionOfTravelUp()
        {
            GCMapTransformer t = new GCMapTransformer();
            t.ResetView(new Rectangle(0, 0, 200, 200), 0, 200, 200, 0);
            // Travelling east (azimuth 90 degrees): the map turns so that east is up.
            t.SetRotationAngle(Math.PI / 2 + Math.PI, 100, 100);
            t.SetRotation(true);
            // The point 10 units east of the rotation centre (100, 100) ends 10 pixels above the
            // device centre, because device y grows downward.
            Assert.Equal(new Point(100, 90), ToDevice(t, 110, 100));
            NLLocation world;
            t.DeviceToWorld(new Point(100, 90), out world);
            Assert.Equal(110, world.x, 9);
            Assert.Equal(100, world.y, 9);
        }

        [Fact]
        public void MirroringReversesDeviceAxes()
        {
            GCMapTransformer t = Transformer();
            t.SetMirror(true, MapAxis.MirrorX);
            // Mirroring x maps 50 to 200 - 50 = 150 and leaves y at 75.
            Assert.Equal(new Point(150, 75), ToDevice(t, 50, 25));
            t.SetMirror(true, (MapAxis)1); // any other axis mirrors y
            // x stays at 150 while y becomes 100 - 75 = 25, so the second call adds the y mirror
            // without clearing the x mirror.
            Assert.Equal(new Point(150, 25), ToDevice(t, 50, 25));
        }

        [Fact]
        public void LinesAreClippedToTheView()
        {
            GCMapTransformer t = Transformer();
            NLLocation a, b;
            // The horizontal line at y = 50 crosses the view and is cut at its left and right
            // edges, 0 and 200.
            Assert.True(t.ClipWorldLine(new NLLocation(-100, 50), new NLLocation(300, 50), out a, out b));
            Assert.Equal(0, a.x, 9);
            Assert.Equal(200, b.x, 9);
            // At y = 150 the line lies wholly above the view top of 100, so nothing is left to
            // draw.
            Assert.False(t.ClipWorldLine(new NLLocation(-100, 150), new NLLocation(300, 150), out a, out b));
        }

        [Fact]
        public void BufferRatioGivesMarginsAroundTheView()
        {
            GCMapTransformer t = Transformer();
            t.SetBuffer(0.25);
            // The ratio is taken of the device size: 0.25 × 200 = 50 and 0.25 × 100 = 25.
            Assert.Equal(50, t.GetBufferDeviceX());
            Assert.Equal(25, t.GetBufferDeviceY());
            // The view's top-left corner (0, 100) now sits inside the margin, 50 right of and 25
            // below the device origin.
            Assert.Equal(new Point(50, 25), ToDevice(t, 0, 100));
            NLExtents clip = t.GetClipRect();
            // At one unit per pixel, the clip rectangle grows by the same 50 and 25 on each side.
            Assert.Equal(-50, clip.Left, 9);
            Assert.Equal(250, clip.Right, 9);
            Assert.Equal(-25, clip.Bottom, 9);
            Assert.Equal(125, clip.Top, 9);
        }

        [Fact]
        public void GeodeticViewUsesMercatorCoordinates()
        {
            GCMapTransformer t = Transformer();
            // The stub converters turn northing and easting into latitude and longitude by scaling
            // by 1e-5, and convert back by scaling by 1e5; height passes through unchanged.
            t.SetViewInGeodeticCoord(
                (double n, double e, double h, out double lat, out double lon, out double ht) => { lat = n * 1e-5; lon = e * 1e-5; ht = h; return true; },
                (double lat, double lon, double h, out double n, out double e, out double ht) => { n = lat * 1e5; e = lon * 1e5; ht = h; return true; });
            NLLocation view, world;
            // World x = 100 goes in as easting and y = 200 as northing, which gives longitude 1e-3
            // and latitude 2e-3.
            t.WorldToView(new NLLocation(100, 200, 0), out view);
            Assert.Equal(1e-3, view.x, 12);
            // View x keeps the longitude as it is, while view y is the Mercator ordinate of the
            // latitude φ: half the log of (1 + sin φ)/(1 − sin φ).
            Assert.Equal(Math.Log((1 + Math.Sin(2e-3)) / (1 - Math.Sin(2e-3))) / 2, view.y, 12);
            t.ViewToWorld(view, out world);
            // The round trip back to world coordinates is checked to six digits only.
            Assert.Equal(100, world.x, 6);
            Assert.Equal(200, world.y, 6);
        }

        [Fact]
        public void TransparentBltLeavesTheKeyColourOut()
        {
            using (NativeBackgroundBitmap source = new NativeBackgroundBitmap())
            using (NativeBackgroundBitmap target = new NativeBackgroundBitmap())
            using (Bitmap check = new Bitmap(20, 20))
            using (Graphics checkGraphics = Graphics.FromImage(check))
            {
                source.CreateBitmap(20, 20);
                source.SetBackgroundColor(NLWinAPI.ColorToRGB(Color.White));
                source.Erase();
                // The white source gets a red 5 by 5 square covering pixels (5, 5) to (9, 9).
                using (Graphics g = Graphics.FromHdc(source.GetHDC()))
                    g.FillRectangle(Brushes.Red, 5, 5, 5, 5);
                target.CreateBitmap(20, 20);
                target.SetBackgroundColor(NLWinAPI.ColorToRGB(Color.Blue));
                target.Erase();

                // White, the source background, is the colour key, so only the red square is
                // copied onto the blue target.
                Assert.True(target.TransparentBlt(0, 0, 20, 20, source.GetHDC(), 0, 0, 20, 20, source.GetBackgroundColor()));

                // The target is copied into a managed bitmap through that bitmap's HDC, and the
                // HDC is released before GetPixel reads the bitmap.
                IntPtr hdc = checkGraphics.GetHdc();
                using (NativeDeviceContext dc = new NativeDeviceContext())
                {
                    dc.Attach(hdc);
                    dc.BitBlt(0, 0, 20, 20, target.GetHDC(), 0, 0, 0x00CC0020);
                }
                checkGraphics.ReleaseHdc(hdc);
                // (7, 7) lies inside the red square and (1, 1) in the keyed-out white area.
                Assert.Equal(Color.Red.ToArgb(), check.GetPixel(7, 7).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), check.GetPixel(1, 1).ToArgb());
            }
        }
    }
}
