using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace Screener.Tests
{
    /// <summary>
    /// The demo picture keyed while unlicensed, the timecode burn-in, and the keyer behind the
    /// demo, logo and text overlays.
    /// </summary>
    [Collection("App")]
    public class OverlayTests
    {
        private const BindingFlags Priv = BindingFlags.NonPublic | BindingFlags.Instance;
        private const int W = 960, H = 540;

        [DllImport("Screener64.dll")]
        private static extern void TelnenixKeyerEx(long chan, IntPtr Vid, long VWidth, long VHeight, IntPtr Bmp, long BmpWidth, long BmpHeight, long KeyType, long Opacity, long TextPos);

        private static byte[] Pixels(Bitmap bmp)
        {
            BitmapData d = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] px = new byte[bmp.Width * bmp.Height * 4];
            Marshal.Copy(d.Scan0, px, 0, px.Length);
            bmp.UnlockBits(d);
            return px;
        }

        /// <summary>
        /// Channel 1 on the NDI source "HOST (Test)" played by out/ndi-tool, switched on and off
        /// as Setup's Ok does. The body gets a call that returns the pixels of a preview frame
        /// made after the call (a few frames on, so settings changed before it apply).
        /// </summary>
        private static void OnTestSource(Action<Func<byte[]>> body)
        {
            App.Start();
            var panel = (PictureBox)typeof(Recorder).GetField("RecordPanel", Priv).GetValue(App.Form.Rec[0]);
            MethodInfo apply = typeof(MainForm).GetMethod("ApplySettings", Priv);
            Process src = Process.Start(new ProcessStartInfo(Path.GetFullPath("ndi-tool"), "source Test") { UseShellExecute = false });
            try
            {
                string name = Environment.MachineName.Split('.')[0].ToUpperInvariant() + " (Test)";
                Assert.True(App.WaitFor(() => NDISources.GetSourceIndex(name) >= 0));
                Misc.ChanType[0] = 1;
                Misc.gNDISourceName[0] = name;
                Misc.gChanEnabled[0] = true;
                App.Ui(() => apply.Invoke(App.Form, new object[] { 1 }));
                Assert.True(Misc.gChanEnabled[0]);
                body(() =>
                {
                    for (int i = 0; i < 3; i++)
                    {
                        Image before = App.Ui(() => panel.BackgroundImage);
                        Assert.True(App.WaitFor(() => App.Ui(() => panel.BackgroundImage) != before));
                    }
                    return App.Ui(() => Pixels((Bitmap)panel.BackgroundImage));
                });
            }
            finally
            {
                Misc.gChanEnabled[0] = false;
                App.Ui(() => apply.Invoke(App.Form, new object[] { 1 }));
                Misc.ChanType[0] = 0;
                Misc.gNDISourceName[0] = "";
                src.Kill();
                src.WaitForExit();
            }
        }

        [Fact]
        public void DemoPictureTintsEveryPreviewFrameOfALiveChannel()
        {
            OnTestSource(frame =>
            {
                Assert.True(Misc.DemoMode);
                byte[] px = frame();
                // The source has pure 0 and 255 channels (bars, white sweep); the grey 128 demo
                // picture keyed at 128/255 pulls every channel into about 64..191. The audio
                // meters at the left edge are left out; the resized demo's outer pixels are a little darker.
                int lo = 255, hi = 0;
                for (int y = 0; y < H; y += 3)
                {
                    for (int x = 60; x < W; x += 3)
                    {
                        for (int c = 0; c < 3; c++)
                        {
                            lo = Math.Min(lo, px[(y * W + x) * 4 + c]);
                            hi = Math.Max(hi, px[(y * W + x) * 4 + c]);
                        }
                    }
                }
                Assert.InRange(lo, 50, 70);
                Assert.InRange(hi, 185, 195);
            });
        }

        [Fact]
        public void WatermarkSettingsDoNotReplaceTheDemoPictureWhileUnlicensed()
        {
            App.Start();
            Recorder rec = App.Form.Rec[1];
            string logo = Path.Combine(App.Storage, "logo.png");
            using (var red = new Bitmap(64, 64))
            {
                using (Graphics g = Graphics.FromImage(red))
                {
                    g.Clear(Color.Red);
                }
                red.Save(logo, ImageFormat.Png);
            }
            byte[] vid = new byte[W * H * 4];
            GCHandle pin = GCHandle.Alloc(vid, GCHandleType.Pinned);
            try
            {
                Misc.gWaterMarkFile = logo;
                Misc.gUseWaterMark[0] = true;
                Misc.gUseWaterMark[2] = true;
                Misc.gWaterMarkText[1] = "LOGO";
                Misc.gKeyType = 1;
                rec.SetLogo(true);
                typeof(Recorder).GetMethod("DoOverLay", Priv).Invoke(rec, new object[] { pin.AddrOfPinnedObject() });
                // Grey 128 at 128/255 over black, not the red logo or the text.
                int mid = (H / 2 * W + W / 2) * 4;
                Assert.Equal(new byte[] { 64, 64, 64 }, new[] { vid[mid], vid[mid + 1], vid[mid + 2] });
                Assert.True(Misc.DemoMode);
            }
            finally
            {
                pin.Free();
                Misc.gWaterMarkFile = "";
                Misc.gUseWaterMark[0] = false;
                Misc.gUseWaterMark[2] = false;
                Misc.gWaterMarkText[1] = "";
                Misc.gKeyType = 0;
                rec.SetLogo(true);
                File.Delete(logo);
            }
        }

        [Fact]
        public void BurnInShowsTheTimecodeAtLowerRightAndShowFramesWidensIt()
        {
            OnTestSource(frame =>
            {
                try
                {
                    Misc.gTcBurnIn[0] = 1;
                    Misc.gTcBurnInPos[0] = 5;
                    Rectangle noFrames = BlackBox(frame());
                    Misc.gShowFrames[0] = true;
                    Rectangle frames = BlackBox(frame());
                    // "Overlay" is a solid black box (nothing else in the keyed test picture is below 8)
                    // in the lower right corner; Show Frames adds ":FF" to the text.
                    Assert.Equal(new Point(W - 1, H - 1), new Point(noFrames.Right, noFrames.Bottom));
                    Assert.Equal(new Point(W - 1, H - 1), new Point(frames.Right, frames.Bottom));
                    Assert.InRange(noFrames.Width, 100, W / 2);
                    Assert.True(frames.Width > noFrames.Width * 5 / 4, frames.Width + " vs " + noFrames.Width);
                }
                finally
                {
                    Misc.gTcBurnIn[0] = 0;
                    Misc.gTcBurnInPos[0] = 0;
                    Misc.gShowFrames[0] = false;
                }
            });
        }

        /// <summary>The bounds (inclusive) of the pure black pixels.</summary>
        private static Rectangle BlackBox(byte[] px)
        {
            int l = W, t = H, r = -1, b = -1;
            for (int i = 0; i < W * H; i++)
            {
                if (px[i * 4] < 8 && px[i * 4 + 1] < 8 && px[i * 4 + 2] < 8)
                {
                    l = Math.Min(l, i % W);
                    r = Math.Max(r, i % W);
                    t = Math.Min(t, i / W);
                    b = Math.Max(b, i / W);
                }
            }
            return Rectangle.FromLTRB(l, t, r, b);
        }

        /// <summary>Burns "01:02:03:04" into a grey 200 frame through channel 2's TcBurnIn.</summary>
        private static byte[] BurnIn(int style, int pos)
        {
            App.Start();
            byte[] vid = new byte[W * H * 4];
            for (int i = 0; i < vid.Length; i++)
            {
                vid[i] = (i & 3) == 3 ? (byte)255 : (byte)200;
            }
            GCHandle pin = GCHandle.Alloc(vid, GCHandleType.Pinned);
            try
            {
                Misc.gTcBurnIn[1] = style;
                Misc.gTcBurnInPos[1] = pos;
                typeof(Recorder).GetMethod("TcBurnIn", Priv).Invoke(App.Form.Rec[1], new object[] { pin.AddrOfPinnedObject(), "01:02:03:04" });
                return vid;
            }
            finally
            {
                pin.Free();
                Misc.gTcBurnIn[1] = 0;
                Misc.gTcBurnInPos[1] = 0;
            }
        }

        /// <summary>The bounds (inclusive) of the pixels that differ from grey 200.</summary>
        private static Rectangle Changed(byte[] px)
        {
            int l = W, t = H, r = -1, b = -1;
            for (int i = 0; i < W * H; i++)
            {
                if (px[i * 4] != 200)
                {
                    l = Math.Min(l, i % W);
                    r = Math.Max(r, i % W);
                    t = Math.Min(t, i / W);
                    b = Math.Max(b, i / W);
                }
            }
            return Rectangle.FromLTRB(l, t, r, b);
        }

        // TC Position items: Upper Center, Upper Left, Upper Right, Lower Center, Lower Left,
        // Lower Right, Center. Across and down: 0 left/top edge, 1 centred, 2 right/bottom edge.
        [Theory]
        [InlineData(0, 1, 0)]
        [InlineData(1, 0, 0)]
        [InlineData(2, 2, 0)]
        [InlineData(3, 1, 2)]
        [InlineData(4, 0, 2)]
        [InlineData(5, 2, 2)]
        [InlineData(6, 1, 1)]
        public void BurnInSitsAtTheChosenPosition(int pos, int across, int down)
        {
            Rectangle box = Changed(BurnIn(1, pos));
            Assert.InRange(box.Width, 100, W / 2);
            Assert.InRange(box.Height, 20, H / 3);
            Assert.Equal(new[] { 0, (W - 1 - box.Width) / 2, W - 1 - box.Width }[across], box.Left, 1.5);
            Assert.Equal(new[] { 0, (H - 1 - box.Height) / 2, H - 1 - box.Height }[down], box.Top, 1.5);
        }

        // TC Burn In items: Off, Overlay (black box), Translucent 1 (black at 128), Translucent 2
        // (black at 80), No BG. The value is the box's corner pixel on grey 200; -1 no change at all.
        [Theory]
        [InlineData(0, -1)]
        [InlineData(1, 0)]
        [InlineData(2, 100)]
        [InlineData(3, 137)]
        [InlineData(4, 200)]
        public void BurnInStyleSetsTheBoxBehindTheText(int style, int corner)
        {
            byte[] px = BurnIn(style, 1);
            Rectangle box = Changed(px);
            if (corner < 0)
            {
                Assert.Equal(-1, box.Right);
                return;
            }
            // White text in every style; the box's top left corner holds no glyph.
            Assert.InRange(box.Width, 100, W / 2);
            Assert.InRange(px[1], corner - 2, corner + 2);
        }

        /// <summary>
        /// Keys a bitmap filled with one BGRA pixel into a frame of one colour and returns the
        /// frame; a guard row before and after it must stay untouched.
        /// </summary>
        private static byte[] Key(int vw, int vh, byte[] frame, int bw, int bh, byte[] pixel, int keyType, int opacity, int pos)
        {
            byte[] vid = new byte[(vw * vh + 2 * vw) * 4];
            for (int i = vw * 4; i < vid.Length - vw * 4; i++)
            {
                vid[i] = frame[i % 4];
            }
            byte[] bmp = new byte[bw * bh * 4];
            for (int i = 0; i < bmp.Length; i++)
            {
                bmp[i] = pixel[i % 4];
            }
            GCHandle pv = GCHandle.Alloc(vid, GCHandleType.Pinned), pb = GCHandle.Alloc(bmp, GCHandleType.Pinned);
            try
            {
                TelnenixKeyerEx(0, pv.AddrOfPinnedObject() + vw * 4, vw, vh, pb.AddrOfPinnedObject(), bw, bh, keyType, opacity, pos);
            }
            finally
            {
                pv.Free();
                pb.Free();
            }
            for (int i = 0; i < vw * 4; i++)
            {
                Assert.Equal(0, vid[i]);
                Assert.Equal(0, vid[vid.Length - 1 - i]);
            }
            byte[] res = new byte[vw * vh * 4];
            Array.Copy(vid, vw * 4, res, 0, res.Length);
            return res;
        }

        // Self Key (0) mixes by the bitmap's alpha × Opacity/255; Overlay (1) by Opacity/255 alone.
        // Blue 200 at the given alpha over a black frame; the expected blue, and A stays 255.
        [Theory]
        [InlineData(0, 0, 255, 0)]
        [InlineData(0, 128, 128, 50)]
        [InlineData(1, 0, 128, 100)]
        public void KeyerMixesByKeyTypeAndOpacity(int keyType, int alpha, int opacity, int blue)
        {
            byte[] vid = Key(4, 4, new byte[] { 0, 0, 0, 255 }, 4, 4, new byte[] { 200, 0, 0, (byte)alpha }, keyType, opacity, -1);
            for (int i = 0; i < vid.Length; i += 4)
            {
                Assert.Equal(new byte[] { (byte)blue, 0, 0, 255 }, new[] { vid[i], vid[i + 1], vid[i + 2], vid[i + 3] });
            }
        }

        // TextPos 0 top, 1 middle, 2 bottom, centred across; 3 (and -1) at 0,0; clipped to the frame.
        [Theory]
        [InlineData(0, 4, 2, 2, 0)]
        [InlineData(1, 4, 2, 2, 2)]
        [InlineData(2, 4, 2, 2, 4)]
        [InlineData(3, 8, 6, 0, 0)]
        [InlineData(2, 12, 10, -2, -4)]
        public void KeyerPlacesAndClipsTheBitmap(int pos, int bw, int bh, int x0, int y0)
        {
            byte[] vid = Key(8, 6, new byte[] { 10, 10, 10, 255 }, bw, bh, new byte[] { 200, 200, 200, 255 }, 0, 255, pos);
            for (int y = 0; y < 6; y++)
            {
                for (int x = 0; x < 8; x++)
                {
                    bool inside = x >= x0 && x < x0 + bw && y >= y0 && y < y0 + bh;
                    Assert.True(vid[(y * 8 + x) * 4] == (inside ? 200 : 10), "pixel " + x + "," + y);
                }
            }
        }
    }
}
