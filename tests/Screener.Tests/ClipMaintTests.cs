/*
 * Drives the Clip Maintenance dialog from the test thread as a user would. InClips opens it
 * through the main window's Clips button and runs the steps on the UI thread. Grid and Select
 * reach its private grids, Press clicks its buttons, and Answer dismisses the message and input
 * boxes a step raises. Each test rebuilds the storage folder with App.MakeClip or MakeHidden and
 * refreshes the main list. It then checks the dialog's grids, the main list and the files on disk
 * through OnDisk and NoneOnDisk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace Screener.Tests
{
    /// <summary>
    /// Clip Maintenance (job 16) opened with the main window's Clips button: hide, unhide, delete
    /// hidden clips and rename, on clip files in the test storage folder.
    /// </summary>
    [Collection("App")]
    public class ClipMaintTests
    {
        [Fact]
        public void HideMovesTheClipsFilesToTheHideListAndEjectsItFromThePlayer()
        {
            App.Start();
            App.ClearStorage();
            App.MakeClip("Keep");
            string gone = App.MakeClip("Gone");
            App.Ui(() => App.Form.RefreshClipList());
            try
            {
                // Loading the clip first lets the test check that hiding it clears
                // VLcPlayer.ClipName and hides the main window's SubClipGroup.
                App.Ui(() => VLcPlayer.LoadClip(gone));
                InClips(cm =>
                {
                    Select(Grid(cm, "ClipListDG"), "Gone.mp4");
                    Press(cm, "ToHide");
                    Assert.Equal(new[] { "Keep.mp4" }, Names(Grid(cm, "ClipListDG")));
                    Assert.Equal(new[] { "Gone.mp4.hidden" }, Names(Grid(cm, "HideListDG")));
                    Assert.Equal("", VLcPlayer.ClipName);
                    Assert.False(App.Form.SubClipGroup.Visible);
                });
                Assert.True(OnDisk("Gone", ".hidden") && NoneOnDisk("Gone", ""));
                Assert.Equal(new[] { "Keep.mp4" }, App.Ui(() => Names(App.Form.ClipListDG)));
            }
            finally
            {
                // LoadClip started the player, so it is shut down even when an assert fails.
                VLcPlayer.ShutDownLibVlc();
            }
        }

        [Fact]
        public void UnhideBringsTheClipsFilesBackToTheClipList()
        {
            App.Start();
            App.ClearStorage();
            MakeHidden("Back");
            App.Ui(() => App.Form.RefreshClipList());
            // Files ending in .hidden are not listed in the main window, so the list starts empty.
            Assert.Empty(App.Ui(() => Names(App.Form.ClipListDG)));
            InClips(cm =>
            {
                Select(Grid(cm, "HideListDG"), "Back.mp4.hidden");
                Press(cm, "FromHide");
                Assert.Equal(new[] { "Back.mp4" }, Names(Grid(cm, "ClipListDG")));
                Assert.Empty(Names(Grid(cm, "HideListDG")));
            });
            Assert.True(OnDisk("Back", "") && NoneOnDisk("Back", ".hidden"));
            Assert.Equal(new[] { "Back.mp4" }, App.Ui(() => Names(App.Form.ClipListDG)));
        }

        [Theory]
        [InlineData("Yes", false)]
        [InlineData("No", true)]
        public void DeleteRemovesSelectedHiddenClipsOnlyAfterYes(string answer, bool kept)
        {
            App.Start();
            App.ClearStorage();
            MakeHidden("Old");
            MakeHidden("Other");
            App.Ui(() => App.Form.RefreshClipList());
            InClips(cm =>
            {
                Select(Grid(cm, "HideListDG"), "Old.mp4.hidden");
                // Answer starts before the press because the click shows a modal box and does not
                // return until the box closes. Meanwhile the box's own message loop runs the
                // Invoke calls that Answer makes from its task.
                Task box = Answer(answer);
                Press(cm, "DeleteClip");
                Assert.True(box.Wait(10000));
                // With No, both hidden clips stay. With Yes, only Old leaves the hide list, and
                // the checks below confirm it also left the disk.
                Assert.Equal(kept ? new[] { "Old.mp4.hidden", "Other.mp4.hidden" } : new[] { "Other.mp4.hidden" }, Names(Grid(cm, "HideListDG")));
            });
            Assert.Equal(kept, OnDisk("Old", ".hidden"));
            // With No this holds at once; with Yes, no Old file may remain.
            Assert.True(kept || NoneOnDisk("Old", ".hidden"));
            Assert.True(OnDisk("Other", ".hidden"));
        }

        [Fact]
        public void RenameRenamesTheClipsFilesAndFollowsInBothLists()
        {
            App.Start();
            App.ClearStorage();
            App.MakeClip("Take 1");
            App.Ui(() => App.Form.RefreshClipList());
            InClips(cm =>
            {
                Select(Grid(cm, "ClipListDG"), "Take 1.mp4");
                Task box = Answer("OK", "Best take");
                Press(cm, "Rename");
                Assert.True(box.Wait(10000));
                Assert.Equal(new[] { "Best take.mp4" }, Names(Grid(cm, "ClipListDG")));
                // The thumbnail cache follows the clip (ClipListInfo.Replace).
                Assert.Equal(-1, ClipListInfo.Find(Misc.gStorageRoot + "Take 1.mp4"));
                // The cache is keyed by the full path under Misc.gStorageRoot, so the new name
                // must be found and the old one must not.
                Assert.NotEqual(-1, ClipListInfo.Find(Misc.gStorageRoot + "Best take.mp4"));
            });
            Assert.True(OnDisk("Best take", "") && NoneOnDisk("Take 1", ""));
            Assert.Equal(new[] { "Best take.mp4" }, App.Ui(() => Names(App.Form.ClipListDG)));
        }

        /// <summary>An empty answer, a name with a character files cannot have and the name of another clip,
        /// shown or hidden, leave every file as it was; all but the empty answer say why.</summary>
        [Theory]
        [InlineData("", false)]
        [InlineData("a:b", true)]
        [InlineData("Other", true)]
        [InlineData("Gone", true)]
        public void RenameRefusesAnEmptyInvalidOrTakenName(string name, bool warned)
        {
            App.Start();
            App.ClearStorage();
            App.MakeClip("Mine");
            App.MakeClip("Other");
            MakeHidden("Gone");
            App.Ui(() => App.Form.RefreshClipList());
            InClips(cm =>
            {
                Select(Grid(cm, "ClipListDG"), "Mine.mp4");
                // A warned name needs a third entry: the first OK submits the typed name and the
                // second closes the warning. An empty name closes without a warning, so it needs
                // only two entries.
                Task box = warned ? Answer("OK", name, "OK") : Answer("OK", name);
                Press(cm, "Rename");
                Assert.True(box.Wait(10000));
                Assert.Equal(new[] { "Mine.mp4", "Other.mp4" }, Names(Grid(cm, "ClipListDG")));
            });
            // Three clips of three files each make 9, so no file was added, removed or renamed.
            Assert.Equal(9, Directory.GetFiles(App.Storage).Length);
            Assert.True(OnDisk("Mine", "") && OnDisk("Other", ""));
        }

        /// <summary>A clip being recorded is not hidden, and a new name waits for the recording to stop.</summary>
        [Fact]
        public void RecordingClipIsNotHiddenAndIsRenamedWhenItStops()
        {
            App.Start();
            App.ClearStorage();
            App.MakeClip("Live");
            App.Ui(() => App.Form.RefreshClipList());
            Recorder rec = App.Form.Rec[0];
            try
            {
                // Channel 0 is marked as recording Live.mp4 through the shared Misc arrays; no
                // recording is actually started.
                Misc.gCurrentFileName[0] = "Live.mp4";
                Misc.gRecording[0] = true;
                InClips(cm =>
                {
                    Select(Grid(cm, "ClipListDG"), "Live.mp4");
                    Press(cm, "ToHide");
                    Assert.Empty(Names(Grid(cm, "HideListDG")));
                    Select(Grid(cm, "ClipListDG"), "Live.mp4");
                    Task box = Answer("OK", "Live 2");
                    Press(cm, "Rename");
                    Assert.True(box.Wait(10000));
                });
                Assert.True(OnDisk("Live", ""));
                // While channel 0 records, the new name is only held in rec.RenameClipName;
                // StopRecord then applies it to the files.
                Assert.Equal("Live 2", rec.RenameClipName);
                App.Ui(() => rec.StopRecord());
                Assert.True(OnDisk("Live 2", "") && NoneOnDisk("Live", ""));
            }
            finally
            {
                // Reset channel 0 so later tests see no recording and no pending rename.
                Misc.gRecording[0] = false;
                Misc.gCurrentFileName[0] = "";
                rec.RenameClipName = "";
            }
        }

        /// <summary>
        /// The three files that make up a clip; a hidden clip has .hidden after each one.
        /// </summary>
        private static readonly string[] Exts = { ".mp4", ".jpg", ".xml" };

        /// <summary>
        /// True only when all three exist: OnDisk("Gone", ".hidden") needs Gone.mp4.hidden,
        /// Gone.jpg.hidden and Gone.xml.hidden.
        /// </summary>
        private static bool OnDisk(string clip, string suffix)
        {
            return Exts.All(e => File.Exists(Path.Combine(App.Storage, clip + e + suffix)));
        }

        private static bool NoneOnDisk(string clip, string suffix)
        {
            // This is not the negation of OnDisk: it is true only when none of the three exists,
            // so a clip with only some files moved fails both.
            return !Exts.Any(e => File.Exists(Path.Combine(App.Storage, clip + e + suffix)));
        }

        /// <summary>A clip as Clip Maintenance leaves a hidden one: all three files end in ".hidden".</summary>
        private static void MakeHidden(string clip)
        {
            App.MakeClip(clip);
            foreach (string e in Exts)
            {
                string f = Path.Combine(App.Storage, clip + e);
                File.Move(f, f + ".hidden");
            }
        }

        private static string[] Names(DataGridView dg)
        {
            // Rows are identified by their Tag, the clip's file name; a row whose Tag is not a
            // string gives null.
            return dg.Rows.Cast<DataGridViewRow>().Select(r => r.Tag as string).ToArray();
        }

        private static DataGridView Grid(ClipMaint cm, string name)
        {
            // The grids are private fields, so they are read by reflection. A wrong name makes
            // GetField return null, and the GetValue call then throws NullReferenceException.
            return (DataGridView)typeof(ClipMaint).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cm);
        }

        private static void Select(DataGridView dg, string clip)
        {
            // The clip is looked up by file name and its row selected through the program's own
            // grid helpers.
            Misc.DGSelectItem(dg, Misc.FindClipInDG(dg, clip));
        }

        /// <summary>
        /// The string indexer of Controls searches only direct children, so the buttons must sit
        /// directly on the dialog. A name not found gives null, and the click then throws.
        /// </summary>
        private static void Press(ClipMaint cm, string button)
        {
            ((Button)cm.Controls[button]).PerformClick();
        }

        private static IEnumerable<Control> All(Control c)
        {
            // Lists every descendant, each parent before its children, because a box's TextBox and
            // buttons may sit inside panels.
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        /// <summary>
        /// Opens Clip Maintenance with the main window's Clips button (the dialog is modal, so the
        /// click is posted), runs the steps on the UI thread inside the dialog's loop once it has
        /// filled its lists, then closes it with Exit and waits for the click to return.
        /// </summary>
        private static void InClips(Action<ClipMaint> steps)
        {
            var returned = new ManualResetEventSlim();
            // The click is posted with BeginInvoke because ShowDialog keeps its caller waiting
            // until the dialog closes. returned is set only once the click, and so the dialog, has
            // come back.
            App.Form.BeginInvoke((MethodInvoker)(() =>
            {
                ((Button)App.Form.Controls["ClipsButton"]).PerformClick();
                returned.Set();
            }));
            ClipMaint cm = null;
            // Polls until a visible ClipMaint with the default cursor exists, and keeps it in cm.
            Assert.True(App.WaitFor(() => (cm = App.Ui(() => Application.OpenForms.OfType<ClipMaint>()
                .FirstOrDefault(f => f.Visible && f.Cursor == Cursors.Default))) != null));
            try
            {
                // App.Ui is a synchronous Invoke, so the steps run inside the dialog's modal loop,
                // and a failed assert comes back to this thread as an exception.
                App.Ui(() => steps(cm));
            }
            finally
            {
                // Exit is pressed even after a failed step, so the dialog closes and the next test
                // can open it again.
                App.Ui(() => Press(cm, "Exit"));
                Assert.True(returned.Wait(10000));
            }
        }

        /// <summary>
        /// Answers the boxes the step about to run shows on the UI thread (MessageBox, InputBox), in
        /// order: each pair is the button to click and, unless null, the text to type first.
        /// </summary>
        private static Task Answer(params string[] buttonThenText)
        {
            // Forms already open before the step are remembered, so only a box the step shows is
            // taken.
            var known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            return Task.Run(() =>
            {
                for (int i = 0; i < buttonThenText.Length; i += 2)
                {
                    Form box = null;
                    Assert.True(App.WaitFor(() => (box = App.Ui(() => Application.OpenForms.Cast<Form>()
                        .FirstOrDefault(f => f.Visible && !known.Contains(f)))) != null));
                    // Each answered box joins known, so the next pair waits for a new box rather
                    // than the one just clicked.
                    known.Add(box);
                    // With an odd count the last button has no text, as in Answer("Yes") or the
                    // final "OK" of three entries.
                    string text = i + 1 < buttonThenText.Length ? buttonThenText[i + 1] : null;
                    App.Ui(() =>
                    {
                        if (text != null)
                        {
                            // The text goes into the first TextBox found anywhere inside the box.
                            All(box).OfType<TextBox>().First().Text = text;
                        }
                        // Ampersands are removed before comparing, so a caption such as "&Yes"
                        // matches "Yes". i is still the current pair here because App.Ui waits for
                        // the UI thread to finish.
                        All(box).OfType<Button>().First(b => b.Text.Replace("&", "") == buttonThenText[i]).PerformClick();
                    });
                }
            });
        }
    }
}
