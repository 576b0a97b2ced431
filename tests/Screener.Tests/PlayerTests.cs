using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Screener.Tests
{
    /// <summary>
    /// The clip player (job 17): a clip double-clicked in the main window's list is loaded into the
    /// player stand-in (out/LibVlcPlayer64.exe), played, stopped and ejected.
    /// </summary>
    [Collection("App")]
    public class PlayerTests
    {
        [Fact]
        public void DoubleClickedClipLoadsPlaysStopsAndEjects()
        {
            string mp4 = MakeMp4("Shot");
            try
            {
                DoubleClickFirstClip();
                App.Ui(() =>
                {
                    Assert.Equal(mp4, App.Form.PlayerTitle.Text);
                    // Start timecode and duration come from the clip's .xml.
                    Assert.Equal("01:00:00;00", App.Form.CurrentTc.Text);
                    Assert.Equal("00:00:03;00", App.Form.ClipDur.Text);
                    Assert.Equal("000", App.Form.LScrubBar.Text);
                    Assert.True(App.Form.SubClipGroup.Visible);
                });
                Press("Play");
                Assert.True(App.WaitFor(() => App.Ui(() => Percent() > 0 && App.Form.CurrentTc.Text.StartsWith("01:00:0") && App.Form.CurrentTc.Text != "01:00:00;00")));
                Press("Stop");
                Thread.Sleep(300);
                string held = App.Ui(() => App.Form.CurrentTc.Text + " " + App.Form.LScrubBar.Text);
                Thread.Sleep(600);
                Assert.Equal(held, App.Ui(() => App.Form.CurrentTc.Text + " " + App.Form.LScrubBar.Text));
                Assert.True(Percent() < 100);
                Press("Eject");
                App.Ui(() =>
                {
                    Assert.False(App.Form.SubClipGroup.Visible);
                    Assert.Equal("", App.Form.PlayerTitle.Text);
                    Assert.Equal("00:00:00;00", App.Form.CurrentTc.Text);
                    Assert.Equal("00:00:00;00", App.Form.ClipDur.Text);
                    Assert.Equal("000", App.Form.LScrubBar.Text);
                });
                // Closing the main window shuts the player down this way.
                VLcPlayer.ShutDownLibVlc();
                Assert.True(App.WaitFor(() => !Misc.IsProcRunning(VLcPlayer.LibVlcExe)));
            }
            finally
            {
                VLcPlayer.ShutDownLibVlc();
            }
        }

        /// <summary>
        /// With a player resolution set, the first enabled DeckLink channel that is not recording is
        /// given to the player; Eject starts that channel's preview again, whose answer (false under
        /// Mono, which has no COM for DeckLink) decides whether the channel stays on.
        /// </summary>
        [Fact]
        public void EjectRestartsThePreviewOfTheChannelThePlayerUsed()
        {
            MakeMp4("Out");
            int res = Misc.gPlayerResolution;
            int type = Misc.ChanType[0];
            try
            {
                Misc.gPlayerResolution = 1;
                Misc.ChanType[0] = (int)Misc.ChanTypes.DeckLink;
                Misc.gChanEnabled[0] = true;
                DoubleClickFirstClip();
                Assert.Equal(0, VLcPlayer.BMOutput);
                Press("Eject");
                Assert.Equal(-1, VLcPlayer.BMOutput);
                Assert.False(Misc.gChanEnabled[0]);
            }
            finally
            {
                Misc.gPlayerResolution = res;
                Misc.ChanType[0] = type;
                Misc.gChanEnabled[0] = false;
                App.Ui(() => App.Form.Rec[0].ShutDown());
                VLcPlayer.ShutDownLibVlc();
            }
        }

        /// <summary>A real 3 s clip (29.97 test picture) with its .jpg and .xml, alone in the list.</summary>
        private static string MakeMp4(string name)
        {
            App.Start();
            App.ClearStorage();
            string mp4 = App.MakeClip(name, "01:00:00;00", "00:00:03;00");
            using (Process p = Process.Start(new ProcessStartInfo("ffmpeg", "-v error -y -f lavfi -i testsrc=duration=3:size=320x180:rate=30000/1001 -pix_fmt yuv420p \"" + mp4 + "\"")
            { UseShellExecute = false }))
            {
                Assert.True(p.WaitForExit(20000) && p.ExitCode == 0);
            }
            App.Ui(() => App.Form.RefreshClipList());
            return mp4;
        }

        private static void DoubleClickFirstClip()
        {
            App.Ui(() => typeof(MainForm).GetMethod("ClipListDGCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(App.Form, new object[] { App.Form.ClipListDG, new DataGridViewCellEventArgs(1, 0) }));
        }

        private static void Press(string button)
        {
            App.Ui(() => ((Button)App.Form.SubClipGroup.Controls[button]).PerformClick());
        }

        private static int Percent()
        {
            return int.Parse(App.Ui(() => App.Form.LScrubBar.Text));
        }
    }
}
