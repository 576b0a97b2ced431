/*
 * Drives recording through real button clicks and key presses on channels set up by RecChannels,
 * then checks the written clips with ffprobe, the sidecar tags, the clip list and the Misc
 * globals. The tests share the running main window and the static Misc state, so each one restores
 * what it changed, through using blocks or finally. The xUnit collection "App" keeps them from
 * running in parallel with the other tests in it. Timing checks compare clip durations against
 * wall-clock time measured around the clicks, allowing small tolerances.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Screener.Tests
{
    /// <summary>Recording from NDI channels fed by the stand-in source.</summary>
    [Collection("App")]
    public class RecTests
    {
        /// <summary>
        /// Shorthand for the recorder behind a channel index.
        /// </summary>
        private static Recorder R(int ch) => App.Form.Rec[ch];

        [Fact]
        public void RecordWritesMp4ThumbnailAndSidecarAndListsTheClip()
        {
            using (new RecChannels(0))
            {
                Take.Click(0, "StartRecord");
                Assert.True(Misc.gRecording[0]);
                // Measures the time between the start and stop clicks, to compare with the clip's
                // length.
                var sw = Stopwatch.StartNew();
                Thread.Sleep(3000);
                double secs = sw.Elapsed.TotalSeconds;
                Take.Click(0, "StopRec");
                string mp4 = Take.Clips().Single();
                Assert.EndsWith("_Rec 1.mp4", mp4);
                var probe = Take.Probe(mp4);
                Assert.Equal("h264 960x540 aac", probe.Item1);
                // The clip may be up to a second shorter than the measured time, but no more than
                // half a second longer.
                Assert.InRange(probe.Item2, secs - 1, secs + 0.5);
                Assert.True(File.Exists(mp4.Replace(".mp4", ".jpg")));
                // Eleven characters is the HH:MM:SS;FF timecode form.
                Assert.Equal(11, Take.Tag(mp4, "StartTc").Length);
                Assert.InRange(Take.Seconds(Take.Tag(mp4, "Duration")), secs - 1, secs + 0.5);
                Label status = Take.Get<Label>(R(0), "Status");
                // After stopping, the status label is expected to read "E/E" within two seconds.
                Assert.True(App.WaitFor(() => App.Ui(() => status.Text) == "E/E", 2000), "status " + status.Text);
                Assert.True(App.WaitFor(() => App.Ui(() => App.Form.ClipListDG.Rows.Count == 1 &&
                    Misc.GetClipNameFromDG(App.Form.ClipListDG, 0) == Path.GetFileName(mp4))), "clip not listed");
            }
        }

        [Fact]
        public void PauseButtonAndAltF1HoldTheRecording()
        {
            using (new RecChannels(0))
            {
                // Pause toggles only while recording.
                Take.Key(Keys.Alt | Keys.F1);
                // Alt+F1 before recording starts must leave the pause flag off.
                Assert.False(R(0).PauseRec);
                var sw = Stopwatch.StartNew();
                Take.Click(0, "StartRecord");
                // Waits until more than half a second is recorded, so a frozen duration is
                // distinguishable from an empty one.
                Assert.True(App.WaitFor(() => Take.Seconds(R(0).CurDur) > 0.5));
                Take.Click(0, "PauseRecording");
                Assert.True(R(0).PauseRec);
                // Takes the held value only after a short delay, so a frame already in progress
                // cannot change it afterwards.
                Thread.Sleep(200);
                string held = R(0).CurDur;
                Thread.Sleep(1500);
                Assert.Equal(held, R(0).CurDur);
                Take.Key(Keys.Alt | Keys.F1);
                Assert.False(R(0).PauseRec);
                Assert.True(App.WaitFor(() => Take.Seconds(R(0).CurDur) > Take.Seconds(held) + 0.5));
                // Pauses again before stopping. secs then includes at least 1.5 s of paused time
                // that the clip should not contain.
                Take.Key(Keys.Alt | Keys.F1);
                Assert.True(R(0).PauseRec);
                double secs = sw.Elapsed.TotalSeconds;
                Take.Click(0, "StopRec");
                // Stopping clears the pause state.
                Assert.False(R(0).PauseRec);
                // The paused time is left out of the clip and its duration.
                string mp4 = Take.Clips().Single();
                double dur = Take.Seconds(Take.Tag(mp4, "Duration"));
                Assert.True(dur < secs - 1.5, dur + " of " + secs);
                Assert.InRange(Take.Probe(mp4).Item2, dur - 0.5, dur + 0.5);
            }
        }

        [Fact]
        public void GangRecordStartsAndStopsBothChannelsAndCountsOneTake()
        {
            using (new RecChannels(0, 1))
            using (new Naming())
            {
                // A private checkbox on channel 0's recorder, reached by reflection.
                CheckBox gang = Take.Get<CheckBox>(R(0), "GangRecord");
                Assert.True(App.Ui(() => gang.Visible));
                try
                {
                    App.Ui(() => gang.Checked = true);
                    Take.Click(0, "StartRecord");
                    Assert.True(Misc.gRecording[0] && Misc.gRecording[1]);
                    // Counters all start at 1, so channel 2's first ganged name is
                    // Act1_Scene1_Take1_Rec 2.mp4.
                    Assert.Equal("Act1_Scene1_Take1_Rec 2.mp4", Misc.gCurrentFileName[1]);
                    Thread.Sleep(1500);
                    // Stopping from channel 2's button must stop channel 1 as well while ganged.
                    Take.Click(1, "StopRec");
                    Assert.False(Misc.gRecording[0] || Misc.gRecording[1]);
                }
                finally
                {
                    // Unchecked in finally, so later tests never start ganged.
                    App.Ui(() => gang.Checked = false);
                }
                // Both channels share the counters, which advance once both have stopped.
                Assert.Equal(2, App.Ui(() => App.Form.FieldUpDown3.Value));
                // Both channels wrote Take1 despite sharing the counter, and it moved to 2 only
                // once.
                Assert.Equal(new[] { "Act1_Scene1_Take1_Rec 1.mp4", "Act1_Scene1_Take1_Rec 2.mp4" }, Take.Clips().Select(Path.GetFileName));
                // Ctrl+F3 starts both, Alt+F3 pauses each recording channel, Ctrl+F3 stops both.
                Take.Key(Keys.Control | Keys.F3);
                Assert.True(Misc.gRecording[0] && Misc.gRecording[1]);
                Take.Key(Keys.Alt | Keys.F3);
                Assert.True(R(0).PauseRec && R(1).PauseRec);
                Take.Key(Keys.Control | Keys.F3);
                Assert.False(Misc.gRecording[0] || Misc.gRecording[1]);
                // The hotkey take added a second pair of clips.
                Assert.Equal(4, Take.Clips().Length);
            }
        }

        [Fact]
        public void CtrlF1AndCtrlF2ToggleRecordOnTheirChannel()
        {
            using (new RecChannels(0, 1))
            {
                Take.Key(Keys.Control | Keys.F1);
                Assert.True(Misc.gRecording[0] && !Misc.gRecording[1]);
                Take.Key(Keys.Control | Keys.F2);
                Assert.True(Misc.gRecording[1]);
                // Alt+F2 pauses only channel 2.
                Take.Key(Keys.Alt | Keys.F2);
                Assert.True(R(1).PauseRec && !R(0).PauseRec);
                Thread.Sleep(1000);
                Take.Key(Keys.Control | Keys.F1);
                Assert.True(!Misc.gRecording[0] && Misc.gRecording[1]);
                Take.Key(Keys.Control | Keys.F2);
                Assert.False(Misc.gRecording[1]);
                // Each channel left one clip. The suffix after the last underscore tells them
                // apart regardless of the date-time part.
                Assert.Equal(new[] { "_Rec 1.mp4", "_Rec 2.mp4" }, Take.Clips().Select(f => f.Substring(f.LastIndexOf('_'))).OrderBy(f => f));
            }
        }

        /// <summary>
        /// 2000 MB is 2000 × 1024 × 1024 = 2,097,152,000 bytes. One MB less, or not recording, must
        /// not roll over.
        /// </summary>
        [Theory]
        [InlineData(2000, true, true)]
        [InlineData(1999, true, false)]
        [InlineData(2000, false, false)]
        public void ProcRecSizeRollsOverAt2000MBWhileRecording(int mb, bool recording, bool rollOver)
        {
            App.Start();
            App.ClearStorage();
            try
            {
                // The current file name is resolved against the storage folder, where the file is
                // created below.
                Misc.gCurrentFileName[0] = "big.mp4";
                using (var f = File.Create(Path.Combine(App.Storage, "big.mp4")))
                {
                    // SetLength gives the file its size without writing data.
                    f.SetLength(mb * 1024L * 1024L);
                }
                Assert.Equal(rollOver, Misc.ProcRecSize(0, recording, "00:00:01;00"));
            }
            finally
            {
                Misc.gCurrentFileName[0] = "";
                App.ClearStorage();
            }
        }

        [Fact]
        public void ClipAtTheSizeLimitRollsOverToANewClip()
        {
            using (new RecChannels(0))
            {
                Take.Click(0, "StartRecord");
                string first = Path.Combine(App.Storage, Misc.gCurrentFileName[0]);
                Assert.True(App.WaitFor(() => File.Exists(first)));
                // The clip file reaches the limit early in a second; the size check on the next
                // frame stops it and starts the next clip on the same channel, within that second.
                App.WaitFor(() => System.DateTime.Now.Millisecond < 100, 1100);
                // FileShare.ReadWrite lets the file open while the recorder still has it open for
                // writing.
                using (var f = new FileStream(first, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                {
                    // 2000 << 20 is 2000 MB, exactly the roll-over limit.
                    f.SetLength(2000L << 20);
                }
                // Rolling over must leave a second clip and the channel still recording, within 15
                // s.
                Assert.True(App.WaitFor(() => Take.Clips().Length == 2 && Misc.gRecording[0], 15000), "no second clip");
                // The roll-over flag must be cleared once the new clip has started.
                Assert.False(Misc.gRollingOver);
                Thread.Sleep(1500);
                Take.Click(0, "StopRec");
                // The first clip keeps at least the enlarged size.
                Assert.True(new FileInfo(first).Length >= 2000L << 20);
                // The clip started by the roll-over must be a complete h264 and aac file.
                Assert.Equal("h264 960x540 aac", Take.Probe(Take.Clips().Single(f => f != first)).Item1);
            }
        }

        [Fact]
        public void ARestartedChannelGetsANewDateTimeName()
        {
            App.Start();
            // Two calls for the same channel must give different names.
            string first = Misc.gFiles.DateTime4FileName(0);
            Assert.NotEqual(first, Misc.gFiles.DateTime4FileName(0));
        }

        /// <summary>
        /// A taken template name advances the counter; a "(" in the clip folder is no sign of a taken name.
        /// </summary>
        [Fact]
        public void TemplateNamesUseTheCountersWhichAdvanceAfterATake()
        {
            using (new RecChannels(0))
            using (new Naming())
            {
                string root = Misc.gStorageRoot;
                // A folder name with "(" in it, created empty so that only the file below exists
                // in it.
                string dir = Path.Combine(App.Storage, "clips (new)") + Path.DirectorySeparatorChar;
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
                Directory.CreateDirectory(dir);
                // An empty file already named Take3, so the name for counter 3 is taken.
                File.WriteAllBytes(dir + "Act1_Scene1_Take3_Rec 1.mp4", new byte[0]);
                try
                {
                    Misc.gStorageRoot = dir;
                    // With the counter at 3, the take name collides with the file above and must
                    // move on to Take4.
                    App.Ui(() => App.Form.FieldUpDown3.Value = 3);
                    Take.Click(0, "StartRecord");
                    Assert.Equal("Act1_Scene1_Take4_Rec 1.mp4", Misc.gCurrentFileName[0]);
                    Thread.Sleep(1000);
                    Take.Click(0, "StopRec");
                    // After the take, the counter sits one past the name used.
                    Assert.Equal(5, App.Ui(() => App.Form.FieldUpDown3.Value));
                    Assert.Equal("h264 960x540 aac", Take.Probe(dir + "Act1_Scene1_Take4_Rec 1.mp4").Item1);
                }
                finally
                {
                    // Restored in finally, so later tests write to the usual storage folder.
                    Misc.gStorageRoot = root;
                }
            }
        }
    }
}
