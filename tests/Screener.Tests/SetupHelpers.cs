using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Screener.Tests
{
    /// <summary>
    /// The live settings saved on creation and put back (globals, Screener.xml, sort order and
    /// clip list) on Dispose, so a test may change any of them.
    /// </summary>
    public sealed class SettingsSnapshot : IDisposable
    {
        private readonly string xml;
        private readonly string wmFile = Misc.gWaterMarkFile;
        private readonly string[] wmText = (string[])Misc.gWaterMarkText.Clone();
        private readonly int sort;

        public SettingsSnapshot()
        {
            App.Start();
            sort = App.Ui(() =>
            {
                Settings.SaveSettings(App.Form.ClipListSort);
                return App.Form.ClipListSort.SelectedIndex;
            });
            xml = File.ReadAllText("Screener.xml");
        }

        /// <summary>Globals back to the saved values, read from the saved file as a start does.</summary>
        public void Reload()
        {
            File.WriteAllText("Screener.xml", xml);
            App.Ui(() =>
            {
                Settings.GetSettings(App.Form.ClipListSort);
                Settings.GetActSceneTake();
                // GetSettings keeps the current value when these are empty in the file.
                Misc.gWaterMarkFile = wmFile;
                Misc.gWaterMarkText[0] = wmText[0];
                Misc.gWaterMarkText[1] = wmText[1];
            });
        }

        public void Dispose()
        {
            Reload();
            App.Ui(() =>
            {
                App.Form.ClipListSort.SelectedIndex = sort;
                App.Form.RefreshClipList();
            });
            File.WriteAllText("Screener.xml", xml);
        }
    }

    /// <summary>Reaches Setup's controls and handlers, which are private, as a user's clicks would.</summary>
    public static class SetupUi
    {
        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

        public static T Get<T>(Form f, string name)
        {
            return (T)f.GetType().GetField(name, Any).GetValue(f);
        }

        public static void Call(object o, string handler)
        {
            o.GetType().GetMethod(handler, Any).Invoke(o, new object[] { o, EventArgs.Empty });
        }

        /// <summary>A Setup loaded from the globals, as its Shown handler does when it opens.</summary>
        public static Setup Open()
        {
            var s = new Setup(Misc.gProgramName);
            Call(s, "SetupShown");
            return s;
        }

        /// <summary>
        /// Clicks Ok on the UI thread and closes the message box it shows, if any; returns whether
        /// one was shown. Ok blocks in the message box, so it runs queued while this thread waits.
        /// </summary>
        public static bool OkRefused(Setup s)
        {
            var done = new ManualResetEventSlim();
            App.Form.BeginInvoke((Action)(() =>
            {
                try
                {
                    Call(s, "OkClick");
                }
                finally
                {
                    done.Set();
                }
            }));
            bool shown = false;
            while (!done.Wait(50))
            {
                // Mono's message box runs its own loop, which still serves Invoke.
                shown |= App.Ui(() =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    box?.Close();
                    return box != null;
                });
            }
            return shown;
        }
    }
}
