/*
 * Drives NDI channels through the program's user-facing paths: choosing a source from Setup's
 * chooser, cancelling that choice, the preview picture with its audio meter, and the clip metadata
 * a remote client receives. Each test uses an NdiChannel, which starts a separate source process
 * and puts the channel's globals back when disposed. Setup and the chooser are modal and block the
 * UI thread's caller, so clicks that open them are posted with BeginInvoke. The test then polls
 * with App.WaitFor and reads controls through App.Ui. CloseDialogs shuts any dialogs still open,
 * so later tests in the App collection find none.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace Screener.Tests
{
    [Collection("App")]
    public class NdiTests
    {
        /// <summary>
        /// Clicks Setup and switches channel 1's type to NDI, as a user does; both dialogs are modal,
        /// so each step is posted and the test drives the chooser once it is open.
        /// </summary>
        private static NDISourcesChoose OpenChooserFromSetup()
        {
            // Posted rather than invoked, because SetupClick shows Setup modally and would not
            // return until it closed.
            App.Form.BeginInvoke((MethodInvoker)(() => Ndi.Click(App.Form, "SetupClick")));
            // The type is changed only after Setup exists and its Starting flag has gone false.
            Assert.True(App.WaitFor(() => App.Form.setup != null && !Ndi.Get<bool>(App.Form.setup, "Starting")));
            // Index 1 is the NDI entry, matching the ChanType value 1 that NdiChannel and the Ok
            // path use for NDI.
            App.Form.BeginInvoke((MethodInvoker)(() => Ndi.Get<ComboBox>(App.Form.setup, "Rec1ChanType").SelectedIndex = 1));
            NDISourcesChoose chooser = null;
            Assert.True(App.WaitFor(() => (chooser = App.Ui(() => Application.OpenForms.OfType<NDISourcesChoose>().FirstOrDefault())) != null));
            return chooser;
        }

        private static void CloseDialogs()
        {
            App.Ui(() =>
            {
                // The forms are copied into a list first, since closing one removes it from
                // OpenForms while it is being walked.
                foreach (Form f in Application.OpenForms.OfType<NDISourcesChoose>().ToList())
                {
                    f.Close();
                }
                App.Form.setup?.Close();
            });
            // The wait's result is not checked, so a dialog that does not close does not fail the
            // cleanup.
            App.WaitFor(() => App.Form.setup == null);
        }

        [Fact]
        public void SetupNdiTypeListsTheSourceAndOkStartsItsPreview()
        {
            int quality = Misc.x264Quality;
            // With start false only the source process runs; the channel is switched to NDI by the
            // dialogs below.
            using (var ch = new NdiChannel(0, start: false))
            {
                try
                {
                    NDISourcesChoose chooser = OpenChooserFromSetup();
                    App.Ui(() =>
                    {
                        ListBox list = Ndi.Get<ListBox>(chooser, "SourceList");
                        // FullName is the name that ndi-tool list reported, so it is the name the
                        // chooser should show.
                        Assert.Contains(ch.FullName, list.Items.Cast<string>());
                        list.SelectedItem = ch.FullName;
                        Ndi.Click(chooser, "OkClick");
                    });
                    // The chooser's Ok stores the selection as channel 0's source and ticks its
                    // record box in Setup.
                    Assert.True(App.WaitFor(() => Misc.gNDISourceName[0] == ch.FullName));
                    Assert.True(App.Ui(() => Ndi.Get<CheckBox>(App.Form.setup, "RecCheck1").Checked));
                    App.Ui(() => Ndi.Click(App.Form.setup, "OkClick"));
                    // Setup's Ok starts the preview, and the preview is what creates the
                    // NdiSender.
                    Assert.True(App.WaitFor(() => App.Form.setup == null && ch.Rec.NdiSender != null));
                    Assert.Equal(1, Misc.ChanType[0]);
                    Assert.True(Misc.gChanEnabled[0]);
                }
                finally
                {
                    CloseDialogs();
                    Misc.x264Quality = quality;
                }
            }
        }

        [Fact]
        public void ChooserCancelKeepsThePreviousSource()
        {
            using (var ch = new NdiChannel(0, start: false))
            {
                try
                {
                    NDISourcesChoose chooser = OpenChooserFromSetup();
                    // Cancelling picks nothing, so the source name stays empty and RecCheck1 stays
                    // unticked.
                    App.Ui(() => Ndi.Click(chooser, "CancelClick"));
                    App.WaitFor(() => App.Ui(() => !Application.OpenForms.OfType<NDISourcesChoose>().Any()));
                    App.Ui(() => Assert.False(Ndi.Get<CheckBox>(App.Form.setup, "RecCheck1").Checked));
                    Assert.Equal("", Misc.gNDISourceName[0]);
                    App.Ui(() => Ndi.Click(App.Form.setup, "CancelClick"));
                    Assert.True(App.WaitFor(() => App.Form.setup == null));
                    // Cancelling Setup as well leaves channel 0's type at 0, the value NdiChannel
                    // found before the test.
                    Assert.Equal(0, Misc.ChanType[0]);
                }
                finally
                {
                    CloseDialogs();
                }
            }
        }

        /// <summary>The panel's picture: the source's colour bars, with the tone's level meter over its bottom left.</summary>
        [Fact]
        public void NdiPreviewShowsTheSourceWithAudioMeters()
        {
            using (var ch = new NdiChannel(0))
            {
                PictureBox panel = Ndi.Get<PictureBox>(ch.Rec, "RecordPanel");
                bool bars = false, meter = false;
                App.WaitFor(() =>
                {
                    // The picture is copied on the UI thread so its pixels can be read here
                    // without touching the control.
                    using (Bitmap b = App.Ui(() => panel.BackgroundImage == null ? null : new Bitmap(panel.BackgroundImage)))
                    {
                        if (b == null)
                        {
                            return false;
                        }
                        // Bar 1 of 7 is yellow, bar 3 green, under the grey demo picture (a sweeping
                        // white bar may hide one for a frame).
                        Color y = b.GetPixel(b.Width * 3 / 14, b.Height / 4), g = b.GetPixel(b.Width * 7 / 14, b.Height / 4);
                        bars = y.R > y.B + 60 && y.G > y.B + 60 && g.G > g.R + 60 && g.G > g.B + 60;
                        // The left meter (x 10..26) at the tone's -20 dB fills yellow from the middle down, over a near-black band.
                        Color m = b.GetPixel(b.Width * 18 / 960, b.Height * 9 / 10);
                        meter = m.R > 120 && m.G > 120 && m.B < 60;
                        return bars && meter;
                    }
                });
                // The two flags are kept outside the polled lambda, so each failure message names
                // the part that never appeared.
                Assert.True(bars, "source picture not shown");
                Assert.True(meter, "audio meter not drawn");
            }
        }

        /// <summary>A receiver of group "Screener" gets the channel's small picture with the clip name, timecode, duration and pause flag.</summary>
        [Fact]
        public void NdiOutputCarriesClipMetadataToScreenerGroup()
        {
            using (var ch = new NdiChannel(0))
            {
                App.Ui(() => Ndi.Get<Button>(ch.Rec, "StartRecord").PerformClick());
                // hh:mm:ss strings have a fixed width, so an ordinal comparison above "00:00:01"
                // means more than one second has been recorded.
                Assert.True(App.WaitFor(() => Misc.gRecording[0] && string.CompareOrdinal(ch.Rec.CurDur, "00:00:01") > 0));
                App.Ui(() => Ndi.Get<Button>(ch.Rec, "PauseRecording").PerformClick());
                Assert.True(ch.Rec.PauseRec);
                string clip = Misc.gCurrentFileName[0];

                // The remote client connects by the channel's name, not the source's, and answers
                // with frame counts and the last frame's metadata.
                string output = Ndi.Remote(Misc.gChanName[0], "<Hello></Hello>");

                Assert.True(int.Parse(Regex.Match(output, @"video frames: (\d+)").Groups[1].Value) > 0, output);
                Match m = Regex.Match(output, @"last video metadata: <ClipName>(.*)</ClipName><LTC>(.*)</LTC><Duration>(.*)</Duration><Paused>(.*)</Paused>");
                Assert.True(m.Success, output);
                Assert.Equal(clip, m.Groups[1].Value);
                // The timecode may use ":" or ";" before the frames.
                Assert.Matches(@"^\d\d:\d\d:\d\d[:;]\d\d$", m.Groups[2].Value);
                Assert.True(string.CompareOrdinal(m.Groups[3].Value, "00:00:01") > 0, output);
                // The paused flag is carried as a bool's text, so pausing earlier must show
                // "True".
                Assert.Equal("True", m.Groups[4].Value);
            }
        }
    }
}
