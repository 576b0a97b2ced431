using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Screener.Tests
{
    /// <summary>
    /// Every test class that uses the main window joins this collection, so the window is closed
    /// the way a user closes it once the last of them has run.
    /// </summary>
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppCollection.Closer>
    {
        public sealed class Closer : IDisposable
        {
            public void Dispose()
            {
                App.Stop();
            }
        }
    }

    /// <summary>
    /// Runs the program's main window on its own UI thread, as Program.Main does, from the output
    /// folder (the program's working folder), with a Screener.xml that points the clip folder at a
    /// fresh temporary folder and leaves both channels off. One window serves every test.
    /// </summary>
    public static class App
    {
        public static MainForm Form;
        public static string Storage;
        private static readonly object LockStart = new object();
        private static Thread ui;

        public static MainForm Start()
        {
            lock (LockStart)
            {
                if (Form != null)
                {
                    return Form;
                }
                Storage = Path.Combine(Path.GetTempPath(), "screener-tests-" + Process.GetCurrentProcess().Id);
                Directory.CreateDirectory(Storage);
                Directory.SetCurrentDirectory(Path.GetDirectoryName(typeof(MainForm).Assembly.Location));
                File.WriteAllText("Screener.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><Settings><Record1>0</Record1><Record2>0</Record2>" +
                    "<StoragePath>" + Storage + "</StoragePath></Settings>");
                var ready = new ManualResetEventSlim();
                ui = new Thread(() =>
                {
                    Form = new MainForm();
                    Form.Shown += (s, e) => ready.Set();
                    Application.Run(Form);
                });
                ui.SetApartmentState(ApartmentState.STA);
                ui.IsBackground = true;
                ui.Start();
                if (!ready.Wait(60000))
                {
                    throw new TimeoutException("main window did not show");
                }
                return Form;
            }
        }

        public static void Stop()
        {
            if (Form == null)
            {
                return;
            }
            Form.Invoke((MethodInvoker)Form.Close);
            ui.Join(30000);
            Form = null;
        }

        /// <summary>Runs a step on the UI thread, as a click or a key press would.</summary>
        public static void Ui(Action a)
        {
            Start().Invoke(a);
        }

        public static T Ui<T>(Func<T> f)
        {
            return (T)Start().Invoke(f);
        }

        /// <summary>Polls until the condition holds or the time runs out; the UI thread keeps running.</summary>
        public static bool WaitFor(Func<bool> cond, int ms = 10000)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < ms)
            {
                if (cond())
                {
                    return true;
                }
                Thread.Sleep(50);
            }
            return cond();
        }

        /// <summary>A clip in the storage folder with its thumbnail and sidecar, as a recording leaves it.</summary>
        public static string MakeClip(string name, string startTc = "10:00:00;00", string duration = "00:00:05;00", int color = 0)
        {
            string mp4 = Path.Combine(Storage, name + ".mp4");
            File.WriteAllBytes(mp4, new byte[16]);
            using (var bmp = new System.Drawing.Bitmap(95, 54))
            {
                bmp.Save(Path.Combine(Storage, name + ".jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            File.WriteAllText(Path.Combine(Storage, name + ".xml"), "<ClipInfo><StartTc>" + startTc + "</StartTc><Duration>" + duration +
                "</Duration><VidWidth>1920</VidWidth><Color>" + color + "</Color><Paused>False</Paused><Progressive>0</Progressive><Fps>29.97</Fps></ClipInfo>");
            return mp4;
        }

        /// <summary>Removes every file from the storage folder between tests.</summary>
        public static void ClearStorage()
        {
            foreach (string f in Directory.GetFiles(Storage))
            {
                File.Delete(f);
            }
        }
    }
}
