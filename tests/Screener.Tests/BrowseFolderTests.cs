using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Screener.Tests
{
    /// <summary>
    /// Setup's "..." beside the clip storage path: the handler hands the path to the BrowseForFolder helper
    /// in filepath.tmp and reads the choice back from filepath1.tmp. The real helper shows a dialog, so for the
    /// test a small script takes its place in the working folder (written over it, keeping its exec bit).
    /// </summary>
    [Collection("App")]
    public class BrowseFolderTests
    {
        [Theory]
        [InlineData("printf '/tmp/picked-folder\\r\\n' > filepath1.tmp\n", "/tmp/picked-folder")] // a Windows line end is dropped
        [InlineData("", null)]
        public void BrowseShowsTheChosenFolderAndACancelKeepsThePath(string answer, string expected)
        {
            App.Start();
            string start = App.Storage + Path.DirectorySeparatorChar;
            byte[] real = File.ReadAllBytes("BrowseForFolder");
            Setup setup = App.Ui(() => new Setup(Misc.gProgramName));
            try
            {
                File.WriteAllText("BrowseForFolder", "#!/bin/sh\ncp filepath.tmp browse-seen.tmp\n" + answer);
                var box = (TextBox)typeof(Setup).GetField("ClipStoragePath", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(setup);
                MethodInfo click = typeof(Setup).GetMethod("SetLormezaWatchFolderClick", BindingFlags.NonPublic | BindingFlags.Instance);
                App.Ui(() =>
                {
                    box.Text = start;
                    click.Invoke(setup, new object[] { null, EventArgs.Empty });
                });
                Assert.Equal(start, File.ReadAllText("browse-seen.tmp").Trim());
                Assert.Equal(expected ?? start, App.Ui(() => box.Text));
                // Both hand-over files are gone, so a stale answer is never read on the next browse.
                Assert.False(File.Exists("filepath.tmp") || File.Exists("filepath1.tmp"));
            }
            finally
            {
                File.WriteAllBytes("BrowseForFolder", real);
                File.Delete("browse-seen.tmp");
                App.Ui(setup.Dispose);
            }
        }
    }
}
