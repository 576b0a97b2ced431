using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Screener.Tests
{
    /// <summary>The LTC reader device (stand-in library) and Setup's LTC Input tool.</summary>
    [Collection("App")]
    public class LtcTests
    {
        [Fact]
        public void ReaderWithoutLicenceStringGetsNoTimecodeThread()
        {
            App.Start();
            string tc = Misc.LtcReaderTc;
            try
            {
                // As MainForm's Load hands the port over; the stand-in opens any port above 0.
                Misc.ArduinoComm = 3;
                ArdSync.ComPort = Misc.ArduinoComm;
                ArdSync.StartSync();
                Assert.Null(ArdSync.hGetLTC);
                Thread.Sleep(200);
                Assert.Equal(tc, Misc.LtcReaderTc);
                // As MainForm's Closing does.
                ArdSync.StopSync();
                Assert.Equal(0L, ArdSync.hComPort);
            }
            finally
            {
                ArdSync.StopSync();
                Misc.ArduinoComm = 0;
                ArdSync.ComPort = 0;
            }
        }

        [Fact]
        public void LtcInputRunsTheToolAndReturnsToSetup()
        {
            App.Start();
            Setup setup = App.Ui(() => new Setup(Misc.gProgramName));
            try
            {
                MethodInfo click = typeof(Setup).GetMethod("SetLTCInputClick", BindingFlags.NonPublic | BindingFlags.Instance);
                // The handler waits for the tool on the UI thread; a bounded wait catches a tool that never exits.
                IAsyncResult ar = App.Form.BeginInvoke((MethodInvoker)(() => click.Invoke(setup, new object[] { null, EventArgs.Empty })));
                Assert.True(ar.AsyncWaitHandle.WaitOne(10000), "LTCReaderTest.exe did not return");
                App.Form.EndInvoke(ar);
            }
            finally
            {
                App.Ui(setup.Dispose);
            }
        }

        /// <summary>An idle channel at 50 fps shows time-of-day timecode counted as 25 frames with ".", as TcMath reads it.</summary>
        [Fact]
        public void IdleChannelTimecodeAt50CountsAsTimecodeAt25()
        {
            App.Start();
            int fps = Misc.gChanFps[1];
            try
            {
                Misc.gChanFps[1] = 50;
                Recorder rec = App.Form.Rec[1];
                typeof(Recorder).GetMethod("FixCurTcCurDur", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rec, null);
                Assert.Matches(@"^\d\d:\d\d:\d\d\.([01]\d|2[0-4])$", rec.myLtc);
            }
            finally
            {
                Misc.gChanFps[1] = fps;
            }
        }
    }
}
