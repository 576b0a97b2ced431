/*
 * Drives the running program through single `ndi-tool remote` messages sent to a channel's sender,
 * then checks what each message changed: recording flags and controls, clip files and their list,
 * settings in Screener.xml, the advertised sender names, and the text the program answers with.
 * Each test opens its channels with NdiChannel in a using block, so they are disposed when the
 * test ends. Tests that depend on the clip folder's contents first call App.Start and
 * App.ClearStorage. Most handling happens after Remote returns, so the result is awaited with
 * App.WaitFor rather than read at once.
 */
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Screener.Tests
{
    /// <summary>
    /// Remote control over NDI metadata: `ndi-tool remote` connects to channel 1's sender (group
    /// "Screener") and sends one message, as a remote client does.
    /// </summary>
    [Collection("App")]
    public class RemoteTests
    {
        /// <summary>
        /// A clip counts as listed when FindClipInDG gives an index of 0 or more. The grid is read
        /// inside App.Ui, so the lookup runs on the UI thread.
        /// </summary>
        private static bool Listed(string clip)
        {
            return App.Ui(() => Misc.FindClipInDG(App.Form.ClipListDG, clip) >= 0);
        }

        [Fact]
        public void RecordPauseAndStopMakeAClip()
        {
            App.Start();
            App.ClearStorage();
            using (var ch = new NdiChannel(0))
            {
                string name = Misc.gChanName[0];
                Ndi.Remote(name, "<Record></Record>", 1);
                Assert.True(App.WaitFor(() => Misc.gRecording[0]));
                // The file name is read while recording is running; it is needed after Stop to
                // find the finished files.
                string clip = Misc.gCurrentFileName[0];

                Ndi.Remote(name, "<Pause>True</Pause>", 1);
                // Pausing must show in two places: the recorder's PauseRec flag and the yellow
                // back colour of its RecBackPanel.
                Assert.True(App.WaitFor(() => ch.Rec.PauseRec && Ndi.Get<Panel>(ch.Rec, "RecBackPanel").BackColor == Color.Yellow));
                Ndi.Remote(name, "<Pause>False</Pause>", 1);
                Assert.True(App.WaitFor(() => !ch.Rec.PauseRec));

                Ndi.Remote(name, "<Stop></Stop>", 1);
                Assert.True(App.WaitFor(() => !Misc.gRecording[0]));
                string mp4 = Path.Combine(App.Storage, clip);
                // FileInfo.Length throws FileNotFoundException for a missing file, so this line
                // also fails the test when no file was written.
                Assert.True(new FileInfo(mp4).Length > 0);
                Assert.True(File.Exists(Path.ChangeExtension(mp4, ".jpg")) && File.Exists(Path.ChangeExtension(mp4, ".xml")));
                // The file exists before the list shows it, so listing is awaited separately.
                Assert.True(App.WaitFor(() => Listed(clip)));
            }
        }

        [Fact]
        public void RefreshDirRefreshesTheClipList()
        {
            App.Start();
            App.ClearStorage();
            using (var ch = new NdiChannel(0))
            {
                // The list is refreshed before the clip is made so that it matches the folder as
                // it was beforehand.
                App.Ui(() => App.Form.RefreshClipList());
                App.MakeClip("Arrived");
                // No pending refresh of the program's own: only the message can list the clip.
                Assert.False(App.Ui(() => App.Form.GetNewClipsTimer.Enabled));
                Assert.False(Listed("Arrived.mp4"));

                Ndi.Remote(Misc.gChanName[0], "<RefreshDir></RefreshDir>", 1);

                Assert.True(App.WaitFor(() => Listed("Arrived.mp4")));
            }
        }

        /// <summary>A clip in the storage folder goes with its thumbnail and sidecar; a path leading out of it is refused.</summary>
        [Theory]
        [InlineData("", true)]
        [InlineData("../outside/", false)]
        public void DeleteClipDeletesOnlyInsideTheStorageFolder(string folder, bool deleted)
        {
            App.Start();
            App.ClearStorage();
            // With "" this is the storage folder itself. With "../outside/", GetFullPath resolves
            // it to a sibling folder that the message has to reach through "..".
            string dir = Path.GetFullPath(Path.Combine(App.Storage, folder));
            Directory.CreateDirectory(dir);
            string mp4 = Path.Combine(dir, "Victim.mp4");
            // Sixteen zero bytes; only the file's presence matters.
            File.WriteAllBytes(mp4, new byte[16]);
            File.WriteAllText(Path.ChangeExtension(mp4, ".xml"), "<ClipInfo></ClipInfo>");
            try
            {
                using (var ch = new NdiChannel(0))
                {
                    // The answer to Msg comes after the DeleteClip part of the same message is done.
                    string output = Ndi.Remote(Misc.gChanName[0], "<DeleteClip>" + folder + "Victim.mp4</DeleteClip><Msg>StoragePath</Msg>", 1);
                    // The answer proves that the whole message has been handled, so the file
                    // checks below need no wait.
                    Assert.Contains("<StoragePath>", output);
                    // When deleted is false, both files must still be there.
                    Assert.Equal(deleted, !File.Exists(mp4));
                    Assert.Equal(deleted, !File.Exists(Path.ChangeExtension(mp4, ".xml")));
                }
            }
            finally
            {
                // File.Delete does not throw for a file that is already gone, so the same cleanup
                // suits both cases. Directory.Delete without recursion needs the folder to be
                // empty, and it is empty once these two files are deleted.
                File.Delete(mp4);
                File.Delete(Path.ChangeExtension(mp4, ".xml"));
                if (folder != "")
                {
                    Directory.Delete(dir);
                }
            }
        }

        /// <summary>Messages that answer: the storage folder, and the settings as JSON inside &lt;Settings&gt;.</summary>
        [Theory]
        [InlineData("<Msg>StoragePath</Msg>", "metadata: <StoragePath>{0}</StoragePath><UserName>")]
        [InlineData("<Setup></Setup>", "metadata: <Settings>{{\"Settings\":{{", "\"StoragePath\":\"{0}\"")]
        public void QueriesAreAnswered(string message, params string[] answers)
        {
            using (var ch = new NdiChannel(0))
            {
                string output = Ndi.Remote(Misc.gChanName[0], message, 1);
                foreach (string a in answers)
                {
                    // Each expected answer is a format string filled with gStorageRoot. In the
                    // Setup case "{{" is an escaped brace, so the answer must contain
                    // {"Settings":{ and also "StoragePath":"<root>".
                    Assert.Contains(string.Format(a, Misc.gStorageRoot), output);
                }
            }
        }

        [Fact]
        public void SetupChangeIsAppliedSavedAndRestartsTheChannel()
        {
            using (var ch = new NdiChannel(0))
            {
                // The process id makes the new name differ from the current one.
                string old = Misc.gChanName[0], name = "Cam " + System.Diagnostics.Process.GetCurrentProcess().Id;
                Ndi.Remote(old, "<Setup><ChanName0>" + name + "</ChanName0></Setup>", 1);

                Assert.True(App.WaitFor(() => Misc.gChanName[0] == name));
                GroupBox group = Ndi.Get<GroupBox>(ch.Rec, "RecGroup");
                Assert.True(App.WaitFor(() => App.Ui(() => group.Text).Contains(name)));
                // The file is read again on every try until the save has landed.
                Assert.True(App.WaitFor(() => File.ReadAllText("Screener.xml").Contains("<ChanName0>" + name + "</ChanName0>")));
                // The sender was restarted under the new name.
                Assert.True(App.WaitFor(() => Ndi.List("Screener").Contains("(" + name + ")\t")));
                // The listing is taken after the new name appears, by which point the old sender
                // must be gone.
                Assert.DoesNotContain("(" + old + ")\t", Ndi.List("Screener"));
                // The renamed sender must accept and answer messages itself.
                Assert.Contains("metadata: <StoragePath>", Ndi.Remote(name, "<Msg>StoragePath</Msg>", 1));
            }
        }

        [Fact]
        public void SetupChangeOfBothSourcesRestartsBothChannels()
        {
            using (new SettingsSnapshot())
            using (var ch0 = new NdiChannel(0))
            using (var ch1 = new NdiChannel(1))
            {
                // The senders are captured before the message, so they can be compared by
                // reference once the channels restart.
                NDISend sender0 = ch0.Rec.NdiSender, sender1 = ch1.Rec.NdiSender;
                // The two sources are swapped: channel 0 gets channel 1's source and channel 1
                // gets channel 0's.
                Ndi.Remote(Misc.gChanName[0], "<Setup><NDISource0>" + ch1.FullName + "</NDISource0><NDISource1>" + ch0.FullName + "</NDISource1></Setup>", 1);

                // Channel 1 restarts after channel 0, in the same step.
                Assert.True(App.WaitFor(() => App.Ui(() => ch1.Rec.NdiSender != sender1 && ch1.Rec.NdiSender != null)));
                // Both source names are set once channel 1 has restarted.
                Assert.Equal(new[] { ch1.FullName, ch0.FullName }, Misc.gNDISourceName);
                Assert.NotSame(sender0, ch0.Rec.NdiSender);
            }
        }

        /// <summary>A sender is destroyed only once its metadata thread, which uses it, has ended.</summary>
        [Fact]
        public void AReplacedSenderHasEndedItsMetadataThread()
        {
            using (var ch = new NdiChannel(0))
            {
                // Reflection reaches the sender's private metadata thread before the sender is
                // replaced.
                Thread meta = Ndi.Get<Thread>(ch.Rec.NdiSender, "hRecMetaData");
                App.Ui(() => ch.Rec.NdiSendInit());
                // No wait is allowed: the old thread must already be finished when NdiSendInit
                // returns on the UI thread.
                Assert.False(meta.IsAlive);
            }
        }

        [Fact]
        public void SetupRefusesADuplicateChannelName()
        {
            using (var ch = new NdiChannel(0))
            {
                string old = Misc.gChanName[0];
                // Upper-casing channel 1's name shows that the duplicate check ignores case.
                string output = Ndi.Remote(old, "<Setup><ChanName0>" + Misc.gChanName[1].ToUpper() + "</ChanName0></Setup>", 1);

                // The leading spaces are part of the expected error text.
                Assert.Contains("metadata: <Error>      Duplicate Channel Name Error!</Error>", output);
                Assert.Equal(old, Misc.gChanName[0]);
            }
        }

        /// <summary>A folder inside the storage folder becomes the clip folder; one outside it is refused.</summary>
        [Theory]
        [InlineData("/new", true)]
        [InlineData("-new", false)]
        public void NewStorageFolderMovesTheClipFolder(string folder, bool moved)
        {
            App.Start();
            // "/new" appends a subfolder of the storage folder. "-new" makes a sibling such as
            // "<storage>-new", which lies outside it.
            string old = Misc.gStorageRoot, dir = App.Storage + folder;
            // An accepted folder becomes the root with a directory separator appended. A refused
            // one leaves the old root in place.
            string root = moved ? dir + Path.DirectorySeparatorChar : old;
            try
            {
                using (var ch = new NdiChannel(0))
                {
                    string output = Ndi.Remote(Misc.gChanName[0], "<NewStorageFolder>" + dir + "</NewStorageFolder>", 1);
                    // The two answers are joined so that one Contains check finds the StoragePath
                    // reply whichever message produced it.
                    output += Ndi.Remote(Misc.gChanName[0], "<Msg>StoragePath</Msg>", 1);

                    Assert.Contains("metadata: <StoragePath>" + root + "</StoragePath>", output);
                    Assert.Equal(root, Misc.gStorageRoot);
                    // A refused folder is not created.
                    Assert.Equal(moved, Directory.Exists(dir));
                }
            }
            finally
            {
                // Restoring the global and refreshing the list puts the clip list back on the old
                // folder before the test folder is deleted with its contents.
                Misc.gStorageRoot = old;
                App.Ui(() => App.Form.RefreshClipList());
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
        }
    }
}
