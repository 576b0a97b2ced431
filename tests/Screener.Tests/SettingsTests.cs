/*
 * Checks that Setup values make a round trip through Screener.xml, and how GetSettings parses and
 * bounds single values. The full test fills the Setup dialog as a user would, accepts it, saves,
 * then reloads the saved file into the Misc globals and compares each one. Read writes a file
 * holding only the given elements and loads it, so one value can be tested at a time. Every test
 * runs inside a SettingsSnapshot, which restores the globals and the file on Dispose.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Screener.Tests
{
    [Collection("App")]
    public class SettingsTests
    {
        /// <summary>Sets a Setup control as a user would: ticks, picks, slides or types.</summary>
        private static void Set(Setup s, string name, object v)
        {
            // The cases are tried in order; text boxes and any other control fall through to the
            // last one. A value of the wrong type for the control throws InvalidCastException.
            switch (SetupUi.Get<Control>(s, name))
            {
                case CheckBox c: c.Checked = (bool)v; break;
                case RadioButton r: r.Checked = (bool)v; break;
                case ComboBox c: c.SelectedIndex = (int)v; break;
                case TrackBar t: t.Value = (int)v; break;
                case Control c: c.Text = (string)v; break;
            }
        }

        [Fact]
        public void EverySetupValueSurvivesARestart()
        {
            using (var saved = new SettingsSnapshot())
            {
                string storage = Path.Combine(App.Storage, "moved");
                string logo = Path.Combine(Directory.GetCurrentDirectory(), "card-thumbnail.png");
                // Channel 2's NDI source, as the source chooser leaves it.
                Misc.ChanType[1] = 1;
                Misc.gNDISourceName[1] = "HOST (Test)";
                App.Ui(() =>
                {
                    Setup s = SetupUi.Open();
                    // The array holds name/value pairs, which the loop below reads two at a time.
                    object[] edits =
                    {
                        "RecCheck1", true, "RecCheck2", true, "ChanName1", "Cam A", "ChanName2", "Cam B", "BMDDisplayMode1", 7,
                        "WaterMark", logo, "UseWaterMarkText1", true, "WaterMarkText1", "Hello", "TextPos1", 1,
                        "UseWaterMarkText2", true, "WaterMarkText2", "World", "TextPos2", 0, "OverlayPos", 2, "Overlay", true,
                        "WMScale", 40, "WMOpacity", 50, "Text1Scale", 60, "Text1Opacity", 70, "Text2Scale", 80, "Text2Opacity", 90,
                        "TcBurnIn1", 1, "TcBurnIn2", 4, "TcPos1", 3, "TcPos2", 6, "ShowFrames1", true, "ShowFrames2", true,
                        "LTC", true, "ShowLtc", true, "ShowNetworkDrives", true, "PlayerResolution", 2, "CompressionQuality", 3,
                        "TemplateNaming", true, "FieldOnOff2", false, "FieldText1", "Part", "FieldText2", "Shot", "FieldText3", "Go",
                        "ChanNameFirst", true, "AppendDateTime", true, "ClipStoragePath", storage,
                    };
                    for (int i = 0; i < edits.Length; i += 2)
                    {
                        Set(s, (string)edits[i], edits[i + 1]);
                    }
                    // The dialog is disposed only when Ok accepts the edits.
                    SetupUi.Call(s, "OkClick");
                    Assert.True(s.IsDisposed);
                    // What MainForm does after Ok; starting the channels is left out.
                    Settings.SaveSettings(App.Form.ClipListSort);
                });
                // The file as saved by the edits is kept, so it can be written back after the
                // reload.
                string after = File.ReadAllText("Screener.xml");
                // Quit: the globals go back to other values; start again: they are read from the file.
                saved.Reload();
                Assert.Equal("Rec 1", Misc.gChanName[0]);
                File.WriteAllText("Screener.xml", after);
                App.Ui(() => Settings.GetSettings(App.Form.ClipListSort));

                Assert.Equal(new[] { true, true }, Misc.gChanEnabled);
                Assert.Equal(new[] { "Cam A", "Cam B" }, Misc.gChanName);
                Assert.Equal(new[] { 0, 1 }, Misc.ChanType);
                Assert.Equal("HOST (Test)", Misc.gNDISourceName[1]);
                // Display-mode item 7 is read back as bmdModeHD1080p5994, with 59 as the channel's
                // frame rate.
                Assert.Equal("bmdModeHD1080p5994", Mode(0));
                Assert.Equal(59, Misc.gChanFps[0]);
                Assert.Equal(1920, Misc.gRecWidth[1]);
                Assert.Equal(logo, Misc.gWaterMarkFile);
                // The first flag stays false; only the two text watermarks were ticked.
                Assert.Equal(new[] { false, true, true }, Misc.gUseWaterMark);
                Assert.Equal(new[] { "Hello", "World" }, Misc.gWaterMarkText);
                Assert.Equal(new[] { 1, 0 }, Misc.gWaterMarkTextPos);
                Assert.Equal(2, Misc.gWaterMarkPosition);
                // The ticked Overlay box comes back as key type 1.
                Assert.Equal(1, Misc.gKeyType);
                // The three scale sliders (watermark, text 1, text 2) fill the array in that
                // order: 40, 60 and 80.
                Assert.Equal(new[] { 40, 60, 80 }, Misc.gWaterMarkSize);
                Assert.Equal(new[] { 50, 70, 90 }, Misc.gWatermarkOpacity);
                Assert.Equal(new[] { 1, 4 }, Misc.gTcBurnIn);
                Assert.Equal(new[] { 3, 6 }, Misc.gTcBurnInPos);
                Assert.Equal(new[] { true, true }, Misc.gShowFrames);
                Assert.True(Misc.gLtcAud && Misc.LtcReaderVisible && Misc.gShowNetDrives);
                Assert.Equal(2, Misc.gPlayerResolution);
                // Compression item 3 comes back as an x264 quality of 32.
                Assert.Equal(32, Misc.x264Quality);
                Assert.True(Misc.gTemplateNaming && Misc.ChanNameInFront && Misc.DateTimeInClipName);
                Assert.Equal(new[] { true, false, true }, Misc.gFieldOnOff);
                Assert.Equal(new[] { "Part", "Shot", "Go" }, Misc.gFieldText);
                // The storage path comes back with a directory separator appended.
                Assert.Equal(storage + Path.DirectorySeparatorChar, Misc.gStorageRoot);
            }
        }

        /// <summary>A channel's display mode by name; its type is an embedded interop type, which a test cannot name.</summary>
        private static string Mode(int chan)
        {
            // Array.GetValue and ToString give the element's enum name without naming its type.
            return ((Array)typeof(Misc).GetField("gBMDDisplayMode").GetValue(null)).GetValue(chan).ToString();
        }

        private static void Read(string body)
        {
            // The file holds only the given elements, so GetSettings reads nothing else from it.
            File.WriteAllText("Screener.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><Settings>" + body + "</Settings>");
            App.Ui(() => Settings.GetSettings(App.Form.ClipListSort));
        }

        /// <summary>The two modes Setup offers that the first commit did not read back.</summary>
        [Theory]
        [InlineData("bmdModeHD1080p5994", 59)]
        [InlineData("bmdModeHD1080p50", 50)]
        public void DisplayModesReadBack(string mode, int fps)
        {
            using (new SettingsSnapshot())
            {
                // The same mode is written for both channels, so each channel's read is checked.
                Read("<Rec1BMDDisplayMode>" + mode + "</Rec1BMDDisplayMode><Rec2BMDDisplayMode>" + mode + "</Rec2BMDDisplayMode>");
                Assert.Equal(new[] { mode, mode }, new[] { Mode(0), Mode(1) });
                Assert.Equal(new[] { fps, fps }, Misc.gChanFps);
            }
        }

        /// <summary>
        /// Values in range are kept, such as quality 33, bit rate 5, opacity 5, size 30 and channel
        /// type 1. Quality 0 reads as 36 and 40 as 37. Bit rate 2 reads as 4 and 7 as 6. Opacity 4
        /// and size 29 read as 100. Channel types 3 and -1 read as 0.
        /// </summary>
        [Theory]
        [InlineData("0", "2", "4", "29", "3", 36, 4, 100, 100, 0)]
        [InlineData("40", "7", "5", "30", "-1", 37, 6, 5, 30, 0)]
        [InlineData("33", "5", "100", "100", "1", 33, 5, 100, 100, 1)]
        public void ReadClampsOutOfRangeValues(string quality, string bitRate, string opacity, string size, string chanType,
            int wantQuality, int wantBitRate, int wantOpacity, int wantSize, int wantChanType)
        {
            using (new SettingsSnapshot())
            {
                Read("<x264Quality>" + quality + "</x264Quality><IntelBitRate>" + bitRate + "</IntelBitRate><WatermarkOpacity1>" + opacity +
                    "</WatermarkOpacity1><WaterMarkSize1>" + size + "</WaterMarkSize1><ChanType0>" + chanType + "</ChanType0>");
                Assert.Equal(wantQuality, Misc.x264Quality);
                Assert.Equal(wantBitRate, Misc.IntelBitRate);
                // Elements ending in 1 land at index 1 of their arrays.
                Assert.Equal(wantOpacity, Misc.gWatermarkOpacity[1]);
                Assert.Equal(wantSize, Misc.gWaterMarkSize[1]);
                Assert.Equal(wantChanType, Misc.ChanType[0]);
            }
        }
    }
}
