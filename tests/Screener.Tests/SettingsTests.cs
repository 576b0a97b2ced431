using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Screener.Tests
{
    [Collection("App")]
    public class SettingsTests
    {
        private static void Check(Setup s, string name, bool on)
        {
            SetupUi.Get<CheckBox>(s, name).Checked = on;
        }

        private static void Pick(Setup s, string name, int index)
        {
            SetupUi.Get<ComboBox>(s, name).SelectedIndex = index;
        }

        private static void Type(Setup s, string name, string text)
        {
            SetupUi.Get<TextBox>(s, name).Text = text;
        }

        private static void Slide(Setup s, string name, int value)
        {
            SetupUi.Get<TrackBar>(s, name).Value = value;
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
                    Check(s, "RecCheck1", true);
                    Check(s, "RecCheck2", true);
                    Type(s, "ChanName1", "Cam A");
                    Type(s, "ChanName2", "Cam B");
                    Pick(s, "BMDDisplayMode1", 7);
                    Type(s, "WaterMark", logo);
                    Check(s, "UseWaterMarkText1", true);
                    Type(s, "WaterMarkText1", "Hello");
                    Pick(s, "TextPos1", 1);
                    Check(s, "UseWaterMarkText2", true);
                    Type(s, "WaterMarkText2", "World");
                    Pick(s, "TextPos2", 0);
                    Pick(s, "OverlayPos", 2);
                    SetupUi.Get<RadioButton>(s, "Overlay").Checked = true;
                    Slide(s, "WMScale", 40);
                    Slide(s, "WMOpacity", 50);
                    Slide(s, "Text1Scale", 60);
                    Slide(s, "Text1Opacity", 70);
                    Slide(s, "Text2Scale", 80);
                    Slide(s, "Text2Opacity", 90);
                    Pick(s, "TcBurnIn1", 1);
                    Pick(s, "TcBurnIn2", 4);
                    Pick(s, "TcPos1", 3);
                    Pick(s, "TcPos2", 6);
                    Check(s, "ShowFrames1", true);
                    Check(s, "ShowFrames2", true);
                    SetupUi.Get<RadioButton>(s, "LTC").Checked = true;
                    Check(s, "ShowLtc", true);
                    Check(s, "ShowNetworkDrives", true);
                    Pick(s, "PlayerResolution", 2);
                    Pick(s, "CompressionQuality", 3);
                    Check(s, "TemplateNaming", true);
                    Check(s, "FieldOnOff2", false);
                    Type(s, "FieldText1", "Part");
                    Type(s, "FieldText2", "Shot");
                    Type(s, "FieldText3", "Go");
                    Check(s, "ChanNameFirst", true);
                    Check(s, "AppendDateTime", true);
                    Type(s, "ClipStoragePath", storage);
                    SetupUi.Call(s, "OkClick");
                    Assert.True(s.IsDisposed);
                    // What MainForm does after Ok; starting the channels is left out.
                    Settings.SaveSettings(App.Form.ClipListSort);
                });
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
                Assert.Equal("bmdModeHD1080p5994", Mode(0));
                Assert.Equal(59, Misc.gChanFps[0]);
                Assert.Equal(1920, Misc.gRecWidth[1]);
                Assert.Equal(logo, Misc.gWaterMarkFile);
                Assert.Equal(new[] { false, true, true }, Misc.gUseWaterMark);
                Assert.Equal(new[] { "Hello", "World" }, Misc.gWaterMarkText);
                Assert.Equal(new[] { 1, 0 }, Misc.gWaterMarkTextPos);
                Assert.Equal(2, Misc.gWaterMarkPosition);
                Assert.Equal(1, Misc.gKeyType);
                Assert.Equal(new[] { 40, 60, 80 }, Misc.gWaterMarkSize);
                Assert.Equal(new[] { 50, 70, 90 }, Misc.gWatermarkOpacity);
                Assert.Equal(new[] { 1, 4 }, Misc.gTcBurnIn);
                Assert.Equal(new[] { 3, 6 }, Misc.gTcBurnInPos);
                Assert.Equal(new[] { true, true }, Misc.gShowFrames);
                Assert.True(Misc.gLtcAud && Misc.LtcReaderVisible && Misc.gShowNetDrives);
                Assert.Equal(2, Misc.gPlayerResolution);
                Assert.Equal(32, Misc.x264Quality);
                Assert.True(Misc.gTemplateNaming && Misc.ChanNameInFront && Misc.DateTimeInClipName);
                Assert.Equal(new[] { true, false, true }, Misc.gFieldOnOff);
                Assert.Equal(new[] { "Part", "Shot", "Go" }, Misc.gFieldText);
                Assert.Equal(storage + Path.DirectorySeparatorChar, Misc.gStorageRoot);
            }
        }

        /// <summary>A channel's display mode by name; its type is an embedded interop type, which a test cannot name.</summary>
        private static string Mode(int chan)
        {
            return ((Array)typeof(Misc).GetField("gBMDDisplayMode").GetValue(null)).GetValue(chan).ToString();
        }

        private static void Read(string body)
        {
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
                Read("<Rec1BMDDisplayMode>" + mode + "</Rec1BMDDisplayMode><Rec2BMDDisplayMode>" + mode + "</Rec2BMDDisplayMode>");
                Assert.Equal(new[] { mode, mode }, new[] { Mode(0), Mode(1) });
                Assert.Equal(new[] { fps, fps }, Misc.gChanFps);
            }
        }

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
                Assert.Equal(wantOpacity, Misc.gWatermarkOpacity[1]);
                Assert.Equal(wantSize, Misc.gWaterMarkSize[1]);
                Assert.Equal(wantChanType, Misc.ChanType[0]);
            }
        }

        [Theory]
        [InlineData("<a>1</a><a>2</a>", "<a>", "1")]
        [InlineData("<a>1", "<a>", "")]
        [InlineData("<b>1</b>", "<a>", "")]
        [InlineData("", "<a>", "")]
        public void ParseXmlTagTakesTheFirstClosedTag(string xml, string tag, string want)
        {
            Assert.Equal(want, Misc.ParseXmlTag(tag, xml));
        }

        [Theory]
        [InlineData(" /media/clips ", "/media/clips/")]
        [InlineData("/media/clips/", "/media/clips/")]
        [InlineData("", "")]
        public void StorageRootEndsWithTheSeparator(string root, string want)
        {
            string keep = Misc.gStorageRoot;
            try
            {
                Misc.gStorageRoot = root;
                Misc.FixStorageRoot();
                Assert.Equal(want.Replace('/', Path.DirectorySeparatorChar), Misc.gStorageRoot);
            }
            finally
            {
                Misc.gStorageRoot = keep;
            }
        }
    }
}
