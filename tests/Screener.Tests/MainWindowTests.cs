using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace Screener.Tests
{
    /// <summary>The main window's own duties: scaling on resize, the activity log, demo mode.</summary>
    [Collection("App")]
    public class MainWindowTests
    {
        [Fact]
        public void ResizingTheWindowScalesItsControls()
        {
            App.Start();
            Control setup = App.Form.Controls["SetupButton"];
            Size size = App.Ui(() => App.Form.Size);
            Rectangle[] start = App.Ui(() => new[] { setup.Bounds, App.Form.ClipListDG.Bounds, App.Form.Rec[1].Bounds });
            Rectangle button = start[0], grid = start[1], rec = start[2];
            try
            {
                App.Ui(() => App.Form.Size = new Size(size.Width * 5 / 4, size.Height * 5 / 4));
                App.Ui(() =>
                {
                    // Buttons move with the window and keep their size; the grid and the channel panels grow.
                    Assert.InRange(setup.Left, button.Left * 5 / 4 - 1, button.Left * 5 / 4 + 1);
                    Assert.InRange(setup.Top, button.Top * 5 / 4 - 1, button.Top * 5 / 4 + 1);
                    Assert.Equal(button.Size, setup.Size);
                    Assert.InRange(App.Form.ClipListDG.Width, grid.Width * 5 / 4 - 2, grid.Width * 5 / 4 + 2);
                    Assert.InRange(App.Form.Rec[1].Left, rec.Left * 5 / 4 - 1, rec.Left * 5 / 4 + 1);
                    Assert.True(App.Form.Rec[1].Height > rec.Height);
                });
                // Never smaller than the starting size.
                App.Ui(() => App.Form.Size = new Size(size.Width - 100, size.Height - 100));
                Assert.Equal(size, App.Ui(() => App.Form.Size));
            }
            finally
            {
                App.Ui(() => App.Form.Size = size);
            }
            Assert.Equal(button, App.Ui(() => setup.Bounds));
        }

        /// <summary>A control reaching past the window's left and top edges scales too.</summary>
        [Fact]
        public void AControlAtANegativeLocationScales()
        {
            App.Start();
            App.Ui(() =>
            {
                using (var panel = new Panel { Location = new Point(-10, -20), Size = new Size(100, 50) })
                {
                    // The start size is the main window's, which ReSize keeps for all its users.
                    var rs = new ReSize();
                    rs.SetMainSize(App.Form.Height, App.Form.Width);
                    rs.AddControl(panel, 0);
                    rs.SetMainSizeNew(App.Form.Height * 2, App.Form.Width * 2);
                    rs.ResizeControl(panel.Handle, panel);
                    Assert.Equal(new Rectangle(-20, -40, 200, 100), panel.Bounds);
                }
            });
        }

        [Fact]
        public void ActivityIsLoggedInTheLogsFolder()
        {
            App.Start();
            string marker = "activity " + Guid.NewGuid();
            string dir = Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "logs");
            string elsewhere = Directory.CreateDirectory(Path.Combine(App.Storage, "cwd")).FullName;
            // Started from another working folder, the program still logs into its own logs/.
            App.Ui(() =>
            {
                Directory.SetCurrentDirectory(elsewhere);
                try
                {
                    Task.Run(() => Misc.UpdateActivity(marker)).Wait();
                }
                finally
                {
                    Directory.SetCurrentDirectory(Path.GetDirectoryName(dir));
                }
            });
            Assert.False(Directory.Exists(Path.Combine(elsewhere, "logs")));
            Directory.Delete(elsewhere);
            string text = Directory.GetFiles(dir, "*.log").Select(File.ReadAllText).Single(t => t.Contains(marker));
            // The start of the main window is in the same log.
            Assert.Contains("\tInfo\tStart Screener", text);
            Assert.Matches(@"\d\d/\d\d/\d{4} \d\d:\d\d:\d\d\.\d{3}\tInfo\t" + marker, text);
        }

        [Fact]
        public void RecordingUnlicensedStaysInDemoMode()
        {
            App.Start();
            try
            {
                Misc.DemoMode = false;
                Misc.gChanEnabled[0] = true;
                // Already recording: the start returns right after its licence check.
                Misc.gRecording[0] = true;
                App.Ui(() => App.Form.Rec[0].StartRecordProc(false));
                Assert.True(Misc.DemoMode);
                Assert.False(Misc.IsLicensed());
                // Demo mode offers no native recording resolution.
                Misc.gFullRes = true;
                App.Ui(() =>
                {
                    using (Setup s = SetupUi.Open())
                    {
                        Assert.False(Misc.gFullRes);
                        Assert.False(SetupUi.Get<ComboBox>(s, "ResSel").Enabled);
                    }
                });
            }
            finally
            {
                Misc.gRecording[0] = false;
                Misc.gChanEnabled[0] = false;
                Misc.gFullRes = false;
                Misc.DemoMode = true;
            }
        }
    }
}
