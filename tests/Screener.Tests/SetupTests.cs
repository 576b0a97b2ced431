/*
 * Drives the Setup dialog through its private controls and handlers, then checks what Ok, Cancel
 * and refused input do to the Misc globals, the main window and Screener.xml. Opening from the
 * main window is queued with BeginInvoke, because the modal dialog would block the call; the test
 * then waits until App.Form.setup is visible. Refusal tests click Ok through SetupUi.OkRefused,
 * which closes the message box that blocks Ok. Every test runs inside a SettingsSnapshot so its
 * changes are undone.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Screener.Tests
{
    [Collection("App")]
    public class SetupTests
    {
        /// <summary>Opens Setup with the main window's Setup button; the dialog is modal, so the click is queued.</summary>
        private static Setup OpenFromMainWindow()
        {
            // SetupClick does not return until the modal dialog closes, so it is queued on the
            // form instead of run through App.Ui.
            App.Start().BeginInvoke((Action)(() => SetupUi.Call(App.Form, "SetupClick")));
            Assert.True(App.WaitFor(() => App.Ui(() => App.Form.setup != null && App.Form.setup.Visible)));
            return App.Form.setup;
        }

        [Fact]
        public void OkAppliesTheEditsToTheMainWindowAndSavesThem()
        {
            using (new SettingsSnapshot())
            {
                // The new folder holds exactly one clip, so a refilled list has one known row.
                string other = Path.Combine(App.Storage, "other");
                Directory.CreateDirectory(other);
                File.WriteAllBytes(Path.Combine(other, "Elsewhere.mp4"), new byte[16]);
                Setup s = OpenFromMainWindow();
                App.Ui(() =>
                {
                    // The box takes out what a clip name cannot carry, "(" and ")" too.
                    SetupUi.Get<TextBox>(s, "ChanName1").Text = "Cam (A)";
                    SetupUi.Get<TextBox>(s, "FieldText3").Text = "Shot";
                    SetupUi.Get<TextBox>(s, "ClipStoragePath").Text = other;
                    SetupUi.Get<Button>(s, "Ok").PerformClick();
                });
                // Applying restarts channels, which pumps messages: wait until it has refilled the list.
                Assert.True(App.WaitFor(() => App.Ui(() => Misc.GetClipNameFromDG(App.Form.ClipListDG, 0) == "Elsewhere.mp4")));
                App.Ui(() =>
                {
                    Assert.Equal(other + Path.DirectorySeparatorChar, Misc.gStorageRoot);
                    Assert.Equal(1, App.Form.ClipListDG.Rows.Count);
                    // Rec[0] belongs to channel 1. Its group title pads the name with spaces, and
                    // the parentheses are gone.
                    Assert.Equal(" Cam A ", App.Form.Rec[0].Controls.Find("RecGroup", true)[0].Text);
                    Assert.Equal("Shot", App.Form.Controls["FieldLabel3"].Text);
                    Assert.False(Misc.gHoldThreads);
                });
                string xml = File.ReadAllText("Screener.xml");
                // The first channel's name box is saved under index 0.
                Assert.Contains("<ChanName0>Cam A</ChanName0>", xml);
                Assert.Contains("<StoragePath>" + other + Path.DirectorySeparatorChar + "</StoragePath>", xml);
            }
        }

        [Fact]
        public void CancelPutsBackTheLiveValues()
        {
            using (new SettingsSnapshot())
            {
                int opacity = Misc.gWatermarkOpacity[0];
                string xml = File.ReadAllText("Screener.xml");
                Setup s = OpenFromMainWindow();
                App.Ui(() =>
                {
                    // The opacity slider writes its global while it moves.
                    SetupUi.Get<TrackBar>(s, "WMOpacity").Value = 20;
                    // Setting Value does not call the scroll handler, so the handler is called as
                    // a drag of the slider would call it.
                    SetupUi.Call(s, "WMOpacityScroll");
                    Assert.Equal(20, Misc.gWatermarkOpacity[0]);
                    SetupUi.Get<TextBox>(s, "ChanName1").Text = "Cam Z";
                    SetupUi.Get<Button>(s, "Cancel").PerformClick();
                });
                // Cancel closes the dialog, after which App.Form.setup becomes null.
                Assert.True(App.WaitFor(() => App.Form.setup == null));
                Assert.Equal(opacity, Misc.gWatermarkOpacity[0]);
                Assert.Equal("Rec 1", Misc.gChanName[0]);
                Assert.False(Misc.gHoldThreads);
                // Cancel writes nothing: the file is unchanged character for character.
                Assert.Equal(xml, File.ReadAllText("Screener.xml"));
            }
        }

        /// <summary>Started with the native-resolution argument, Ok reads the x264 quality list as qualities.</summary>
        [Fact]
        public void OkWithTheFullResArgumentKeepsTheX264Quality()
        {
            using (new SettingsSnapshot())
            {
                App.Ui(() =>
                {
                    var s = new Setup(Misc.gProgramName);
                    // What the "fullres" argument sets.
                    typeof(Setup).GetField("ShowFullRes", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(s, true);
                    SetupUi.Call(s, "SetupShown");
                    SetupUi.Get<ComboBox>(s, "CompressionQuality").SelectedIndex = 3;
                    SetupUi.Call(s, "OkClick");
                    Assert.True(s.IsDisposed);
                    // Item 3 gives quality 32, the same as in the round trip without the argument.
                    Assert.Equal(32, Misc.x264Quality);
                });
            }
        }

        /// <summary>
        /// Each refusal shows a message, keeps the dialog open and changes nothing, also the valid
        /// edits made beside the bad one.
        /// </summary>
        [Theory]
        [InlineData("WaterMark", "missing.jpg in storage")]
        [InlineData("WaterMark", "logo.jpg")]
        [InlineData("ClipStoragePath", "below a file")]
        [InlineData("ChanName2", "rec 1")]
        public void OkRefusesBadInput(string field, string value)
        {
            using (new SettingsSnapshot())
            {
                string root = Misc.gStorageRoot;
                bool template = Misc.gTemplateNaming;
                string blocker = Path.Combine(App.Storage, "blocker.txt");
                File.WriteAllText(blocker, "");
                // The placeholders become real paths: a missing file in the storage folder, and a
                // folder below the plain file blocker.txt, which cannot be created.
                value = value.Replace("missing.jpg in storage", Path.Combine(App.Storage, "missing.jpg"))
                    .Replace("below a file", Path.Combine(blocker, "clips"));
                Setup s = App.Ui(() =>
                {
                    Setup d = SetupUi.Open();
                    // Toggling template naming and setting a valid folder are the valid edits that
                    // must also be discarded.
                    SetupUi.Get<CheckBox>(d, "TemplateNaming").Checked = !template;
                    SetupUi.Get<TextBox>(d, "ClipStoragePath").Text = Path.Combine(App.Storage, "valid");
                    SetupUi.Get<TextBox>(d, field).Text = value;
                    return d;
                });
                try
                {
                    // True means Ok showed a message box, which OkRefused closed.
                    Assert.True(SetupUi.OkRefused(s));
                    Assert.False(s.IsDisposed);
                    Assert.Equal(root, Misc.gStorageRoot);
                    Assert.Equal(template, Misc.gTemplateNaming);
                    // Channel 2 keeps its name, including when the refused value is "rec 1", a
                    // case-only duplicate of channel 1.
                    Assert.Equal("Rec 2", Misc.gChanName[1]);
                }
                finally
                {
                    // A refused dialog stays open, so it is disposed here on the UI thread.
                    App.Ui(() => s.Dispose());
                    File.Delete(blocker);
                }
            }
        }
    }
}
