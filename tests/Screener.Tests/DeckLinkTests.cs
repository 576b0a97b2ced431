using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Xunit;

namespace Screener.Tests
{
    /// <summary>
    /// DeckLink channels. Capture needs COM, which Mono lacks, so a DeckLink preview cannot start here; the
    /// format-change path is driven through the recorder's callback with a display mode made in the test.
    /// The DeckLinkAPI types are marked as embedded interop types, which the compiler does not let another
    /// assembly name, so they are reached by reflection.
    /// </summary>
    [Collection("App")]
    public class DeckLinkTests
    {
        private static readonly Assembly Prog = typeof(Misc).Assembly;
        private static readonly Type ModeType = Prog.GetType("DeckLinkAPI._BMDDisplayMode");
        private static readonly Array Modes = (Array)typeof(Misc).GetField("gBMDDisplayMode").GetValue(null);

        private static string ModeOf(int ch)
        {
            return Modes.GetValue(ch).ToString();
        }

        private static void SetMode(int ch, string mode)
        {
            Modes.SetValue(Enum.Parse(ModeType, mode), ch);
        }

        /// <summary>An IDeckLinkDisplayMode whose GetDisplayMode answers one mode.</summary>
        private sealed class DisplayMode : RealProxy
        {
            private readonly object mode;

            public DisplayMode(string mode) : base(Prog.GetType("DeckLinkAPI.IDeckLinkDisplayMode"))
            {
                this.mode = Enum.Parse(ModeType, mode);
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(mode, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// Setup: channel 2 DeckLink, recording on, Ok. Without COM its input cannot open, so the channel is
        /// switched off and its record buttons are covered.
        /// </summary>
        [Fact]
        public void DeckLinkPreviewFailsWithoutCrashingAndTheChannelStaysOff()
        {
            using (new SettingsSnapshot())
            {
                App.Form.BeginInvoke((Action)(() => SetupUi.Call(App.Form, "SetupClick")));
                Assert.True(App.WaitFor(() => App.Ui(() => App.Form.setup != null && App.Form.setup.Visible)));
                App.Ui(() =>
                {
                    SetupUi.Get<ComboBox>(App.Form.setup, "Rec2ChanType").SelectedIndex = 0;
                    SetupUi.Get<CheckBox>(App.Form.setup, "RecCheck2").Checked = true;
                    SetupUi.Get<Button>(App.Form.setup, "Ok").PerformClick();
                });
                // Ok switches the channel on; the failed start switches it off again.
                Assert.True(App.WaitFor(() => App.Ui(() => App.Form.setup == null && !Misc.gChanEnabled[1])));
                Assert.Equal((int)Misc.ChanTypes.DeckLink, Misc.ChanType[1]);
                Assert.True(App.Ui(() => App.Form.Rec[1].HideButtons.Visible));
            }
        }

        /// <summary>
        /// Only a display-mode change (event bit 0) to one of the HD modes in use, on a streaming channel, stores
        /// the mode and lets the channel's timer restart it in the new size.
        /// </summary>
        [Theory]
        [InlineData(0, 1, "bmdModeHD720p5994", true, true)]
        [InlineData(1, 1, "bmdModeHD720p5994", true, true)]
        [InlineData(0, 1, "bmdModeNTSC", true, false)]
        [InlineData(0, 2, "bmdModeHD720p5994", true, false)]
        [InlineData(0, 1, "bmdModeHD720p5994", false, false)]
        public void InputFormatChangeRestartsTheChannelInTheNewMode(int ch, int events, string mode, bool streaming, bool restarts)
        {
            App.Start();
            Recorder rec = App.Form.Rec[ch];
            int type = Misc.ChanType[ch];
            string old = ModeOf(ch);
            try
            {
                Misc.ChanType[ch] = (int)Misc.ChanTypes.DeckLink;
                SetMode(ch, "bmdModeHD1080i5994");
                Misc.FixResolution(ch);
                Misc.gChanEnabled[ch] = true;
                rec.Recording = streaming;
                // Called from this thread, as DeckLink calls it from its own.
                MethodInfo changed = typeof(Recorder).GetMethod("VideoInputFormatChanged");
                ParameterInfo[] p = changed.GetParameters();
                changed.Invoke(rec, new[] { Enum.ToObject(p[0].ParameterType, events), new DisplayMode(mode).GetTransparentProxy(),
                    Enum.ToObject(p[2].ParameterType, 0) });
                if (restarts)
                {
                    Assert.Equal(mode, ModeOf(ch));
                    Assert.True(App.WaitFor(() => Misc.gRecWidth[ch] == 1280 && !Misc.gChanEnabled[ch]));
                    Assert.Equal(720, Misc.gRecHeight[ch]);
                    Assert.Equal(59, Misc.gChanFps[ch]);
                    // The restart stopped the channel; its DeckLink start fails here, so it is left off.
                    Assert.False(rec.Recording);
                }
                else
                {
                    // A restart would have been queued on the UI thread before this step runs.
                    Assert.False(App.Ui(() => App.Form.RestartChan1.Enabled || App.Form.RestartChan2.Enabled));
                    Assert.Equal("bmdModeHD1080i5994", ModeOf(ch));
                    Assert.Equal(1920, Misc.gRecWidth[ch]);
                }
            }
            finally
            {
                rec.Recording = false;
                Misc.gChanEnabled[ch] = false;
                Misc.ChanType[ch] = type;
                SetMode(ch, old);
                Misc.FixResolution(ch);
            }
        }

        [Theory]
        [InlineData("bmdModeHD1080i5994", 1920, 1080, 29, 29.97f)]
        [InlineData("bmdModeHD720p5994", 1280, 720, 59, 59.94f)]
        [InlineData("bmdModeHD1080p5994", 1920, 1080, 59, 59.94f)]
        [InlineData("bmdModeHD720p50", 1280, 720, 50, 50f)]
        [InlineData("bmdModeHD1080p50", 1920, 1080, 50, 50f)]
        [InlineData("bmdModeHD1080i50", 1920, 1080, 25, 25f)]
        [InlineData("bmdModeHD1080p2398", 1920, 1080, 23, 23.98f)]
        [InlineData("bmdModeNTSC", 1234, 567, 30, 30f)] // a mode not in use keeps the values
        public void FixResolutionGivesSizeAndRatesOfTheMode(string mode, int w, int h, int fps, float real)
        {
            string old = ModeOf(1);
            try
            {
                Misc.gRecWidth[1] = 1234;
                Misc.gRecHeight[1] = 567;
                Misc.gChanFps[1] = 30;
                Misc.gChanRealFps[1] = 30f;
                SetMode(1, mode);
                Misc.FixResolution(1);
                Assert.Equal(new object[] { w, h, fps, real }, new object[] { Misc.gRecWidth[1], Misc.gRecHeight[1], Misc.gChanFps[1], Misc.gChanRealFps[1] });
            }
            finally
            {
                SetMode(1, old);
                Misc.FixResolution(1);
            }
        }
    }
}
