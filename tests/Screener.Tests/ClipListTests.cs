/*
 * Checks the main window's clip list against a storage folder filled by App.MakeClip. MakeClips
 * builds three visible clips and one hidden copy for the ordering tests. Order reads the grid back
 * as a string of first letters, so each sort is compared in one assert. Tests that change
 * ClipListSort or empty the static ClipList restore it in a finally block, because every test
 * shares one window, one Screener.xml and one storage folder. The last test calls
 * Files.SaveClipInfo on its own, merging two writes into one sidecar.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Screener.Tests
{
    [Collection("App")]
    public class ClipListTests
    {
        // Alpha, Bravo and Charlie with write days and colours that give six different orders;
        // Delta is hidden, as Clip Maintenance leaves it.
        private static void MakeClips()
        {
            App.Start();
            App.ClearStorage();
            string[] names = { "Alpha", "Bravo", "Charlie" };
            int[] days = { 3, 1, 2 };
            int[] colors = { 1, 2, 0 };
            for (int i = 0; i < 3; i++)
            {
                // For i = 0, 1 and 2 this gives start timecodes 10:00:00;00, 10:00:01;00 and
                // 10:00:02;00 and durations of 5, 6 and 7 seconds.
                string mp4 = App.MakeClip(names[i], "10:00:0" + i + ";00", "00:00:0" + (i + 5) + ";00", colors[i]);
                // Only the .mp4 gets these write days; the jpg and xml keep the time MakeClip
                // wrote them. So the expected date orders hold only if the sort goes by the video
                // file's time.
                File.SetLastWriteTime(mp4, new DateTime(2024, 1, days[i]));
            }
            foreach (string f in Directory.GetFiles(App.Storage, "Alpha.*"))
            {
                // The suffix goes after the full name, giving Delta.mp4.hidden, Delta.jpg.hidden
                // and Delta.xml.hidden.
                File.Copy(f, f.Replace("Alpha", "Delta") + ".hidden");
            }
        }

        private static string Order()
        {
            // Each row's Tag is the clip's file name, so its first character is A, B or C, and a
            // grid reads as, say, "ABC".
            return App.Ui(() => string.Concat(App.Form.ClipListDG.Rows.Cast<System.Windows.Forms.DataGridViewRow>().Select(r => ((string)r.Tag)[0])));
        }

        [Fact]
        public void ClipListShowsThumbnailsAndDurationsSortedSixWays()
        {
            MakeClips();
            // Entry i is the order expected for ClipListSort index i. With write days A3, B1, C2
            // and colours A1, B2, C0, these are: name ascending, name descending, oldest first,
            // newest first, colour ascending and colour descending.
            string[] orders = { "ABC", "CBA", "BCA", "ACB", "CAB", "BAC" };
            try
            {
                App.Ui(() => App.Form.RefreshClipList());
                Assert.Equal(orders[0], Order());
                App.Ui(() =>
                {
                    var row = App.Form.ClipListDG.Rows[0];
                    Assert.Equal(new Size(95, 54), ((Image)row.Cells[0].Value).Size);
                    // The name is shown without .mp4, followed on a second line by the duration
                    // and start timecode from Alpha's sidecar.
                    Assert.Equal("Alpha\r\nDur 00:00:05;00   TC 10:00:00;00", row.Cells[1].Value);
                });
                for (int i = 1; i < 6; i++)
                {
                    App.Ui(() => App.Form.ClipListSort.SelectedIndex = i);
                    Assert.Equal(orders[i], Order());
                }
                // The index chosen last (5) is stored in the settings file.
                Assert.Contains("<SortIndex>5</SortIndex>", File.ReadAllText("Screener.xml"));
            }
            finally
            {
                // Put back the first sort order, since the other tests expect name order.
                App.Ui(() => App.Form.ClipListSort.SelectedIndex = 0);
            }
        }

        [Fact]
        public void ScanOnAWorkerWhileTheWindowWaitsKeepsTheChosenOrder()
        {
            MakeClips();
            try
            {
                App.Ui(() =>
                {
                    // Index 4 is colour ascending, so the order is Charlie (0), Alpha (1), Bravo
                    // (2). The UI thread is blocked in Wait, so the worker's scan must finish and
                    // keep this order without it.
                    App.Form.ClipListSort.SelectedIndex = 4;
                    // As Clip Maintenance's delete does: the scan runs on a task the UI thread waits for.
                    Task.Run(() => App.Form.GetDaClips()).Wait();
                });
                // Delta is filtered out of the order check. Count shows the scan still holds it:
                // three visible clips plus Delta make 4.
                Assert.Equal(new[] { "Charlie.mp4", "Alpha.mp4", "Bravo.mp4" }, ClipList.Clips.Select(c => c.ClipName).Where(n => n != "Delta.mp4.hidden"));
                Assert.Equal(4, ClipList.Count());
            }
            finally
            {
                App.Ui(() => App.Form.ClipListSort.SelectedIndex = 0);
            }
        }

        [Fact]
        public void FillFilesNewKeepsHiddenClipsApartAndReadsTheirSidecars()
        {
            MakeClips();
            try
            {
                // ClearAll empties the static list the window also reads, so FillFilesNew's result
                // is checked alone; the refresh in finally rebuilds it.
                ClipList.ClearAll();
                Misc.gFiles.FillFilesNew(App.Storage, "*.mp4");
                Assert.Equal(new[] { "Alpha.mp4", "Bravo.mp4", "Charlie.mp4" }, ClipList.Clips.Select(c => c.ClipName).OrderBy(n => n));
                ClipList.ClearAll();
                Misc.gFiles.FillFilesNew(App.Storage, "*.mp4.hidden");
                // Delta's sidecar is a copy of Alpha's, so the values below are Alpha's: VidWidth
                // 1920 comes back as Height 1080, and Color 1 as Clr 1.
                ClipType hidden = Assert.Single(ClipList.Clips);
                Assert.Equal("Delta.mp4.hidden", hidden.ClipName);
                Assert.Equal("00:00:05;00", hidden.Duration);
                Assert.Equal("10:00:00;00", hidden.StartTc);
                Assert.Equal(1, hidden.Clr);
                Assert.Equal(1080, hidden.Height);
            }
            finally
            {
                App.Ui(() => App.Form.RefreshClipList());
            }
        }

        [Fact]
        public void SaveClipInfoKeepsStoredValuesForEmptyZeroAndMinusOne()
        {
            App.Start();
            string mp4 = Path.Combine(App.Storage, "Merge.mp4");
            // The second call passes an empty StartTc and colour, width 0, progressive -1 and fps
            // 0, and each of these keeps the first call's value. Only Duration (empty before) and
            // Paused, a bool, take the new values, so Paused ends True.
            Files.SaveClipInfo(mp4, "01:00:00;00", "", "3", 1280, false, 1, 29.97f);
            Files.SaveClipInfo(mp4, "", "00:00:10;00", "", 0, true, -1, 0f);
            string xml = File.ReadAllText(Path.Combine(App.Storage, "Merge.xml"));
            Assert.StartsWith("<ClipInfo>", xml);
            string[] tags = { "StartTc", "Duration", "VidWidth", "Color", "Paused", "Progressive", "Fps" };
            string[] want = { "01:00:00;00", "00:00:10;00", "1280", "3", "True", "1", "29.97" };
            Assert.Equal(want, tags.Select(t => Misc.ParseXmlTag("<" + t + ">", xml)));
            // The start timecode is found through the .mp4 path, though Merge.mp4 itself was never
            // created.
            Assert.Equal("01:00:00;00", Misc.GetStartTc(mp4));
            File.Delete(Path.Combine(App.Storage, "Merge.xml"));
        }
    }
}
