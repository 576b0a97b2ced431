/*
 * Starts the shared app on a clean storage folder with two clips, then checks on the UI thread
 * what the main window shows: channels, storage root, sort choices, clip grid, field counters and
 * player.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Screener.Tests
{
    [Collection("App")]
    public class StartTests
    {
        [Fact]
        public void MainWindowShowsChannelsClipListCountersAndPlayer()
        {
            App.Start();
            App.ClearStorage();
            // The clips are made in B-then-A order, so the grid check below shows the list is not
            // in creation order.
            App.MakeClip("Take B");
            App.MakeClip("Take A");
            App.Ui(() => App.Form.RefreshClipList());
            App.Ui(() =>
            {
                Assert.Equal(2, App.Form.Rec.Count(r => r != null && r.Visible));
                Assert.Equal(App.Storage + Path.DirectorySeparatorChar, Misc.gStorageRoot);
                Assert.Equal(6, App.Form.ClipListSort.Items.Count);
                Assert.Equal(2, App.Form.ClipListDG.Rows.Count);
                Assert.Equal("Take A.mp4", Misc.GetClipNameFromDG(App.Form.ClipListDG, 0));
                Assert.True(App.Form.FieldUpDown1.Visible && App.Form.FieldUpDown3.Visible);
                Assert.True(App.Form.PlayerPanel.Visible);
                Assert.False(App.Form.SubClipGroup.Visible);
            });
        }
    }
}
