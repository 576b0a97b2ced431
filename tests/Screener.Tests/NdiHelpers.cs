using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Screener.Tests
{
    /// <summary>
    /// The NDI peers the program meets, played by out/ndi-tool as separate processes, and reflection
    /// on the controls and handlers the designer made private or internal.
    /// </summary>
    public static class Ndi
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        private static string Tool => Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "ndi-tool");

        public static Process Run(params string[] args)
        {
            var psi = new ProcessStartInfo(Tool, string.Join(" ", args.Select(a => "\"" + a.Replace("\"", "\\\"") + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            return Process.Start(psi);
        }

        /// <summary>`ndi-tool remote NAME MESSAGE SECONDS`: what the client printed (answers, frame count, last frame's metadata).</summary>
        public static string Remote(string chanName, string message, double seconds = 1.5)
        {
            using (Process p = Run("remote", chanName, message, seconds.ToString(System.Globalization.CultureInfo.InvariantCulture)))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        /// <summary>`ndi-tool list [GROUPS]`: one "NAME\tURL" line per source found.</summary>
        public static string List(string groups = null)
        {
            using (Process p = groups == null ? Run("list") : Run("list", groups))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        public static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, Any).GetValue(o);
        }

        /// <summary>Calls an event handler as its control would.</summary>
        public static void Click(object o, string handler)
        {
            o.GetType().GetMethod(handler, Any).Invoke(o, new object[] { o, EventArgs.Empty });
        }
    }

    /// <summary>
    /// Channel ch fed by a fresh `ndi-tool source` process. With start, the channel is switched to
    /// that source as MainForm does after Setup (type NDI, source, enabled, StartPreview); Dispose
    /// stops any recording, stops the preview and its sender and puts the channel's globals back.
    /// </summary>
    public sealed class NdiChannel : IDisposable
    {
        public readonly int Ch;
        public readonly string FullName;
        public Recorder Rec => App.Form.Rec[Ch];
        private readonly Process source;
        private readonly int type;
        private readonly string srcName, chanName;
        private readonly bool enabled;
        private readonly int w, h;

        public NdiChannel(int ch, bool start = true)
        {
            App.Start();
            Ch = ch;
            type = Misc.ChanType[ch];
            srcName = Misc.gNDISourceName[ch];
            chanName = Misc.gChanName[ch];
            enabled = Misc.gChanEnabled[ch];
            w = Misc.gRecWidth[ch];
            h = Misc.gRecHeight[ch];
            string name = "Src" + Process.GetCurrentProcess().Id + "-" + ch;
            source = Ndi.Run("source", name);
            string line = null;
            Assert.True(App.WaitFor(() => (line = Ndi.List().Split('\n').FirstOrDefault(l => l.Contains("(" + name + ")\t"))) != null), "source not found");
            FullName = line.Split('\t')[0];
            if (start)
            {
                App.Ui(() =>
                {
                    Misc.ChanType[ch] = 1;
                    Misc.gNDISourceName[ch] = FullName;
                    Misc.gChanEnabled[ch] = Rec.StartPreview();
                    App.Form.SetAllRecButtons();
                });
                Assert.True(Misc.gChanEnabled[ch] && Rec.NdiSender != null, "NDI preview did not start");
            }
        }

        public void Dispose()
        {
            App.Ui(() =>
            {
                if (Misc.gRecording[Ch])
                {
                    Rec.StopRecord();
                }
                Rec.StopPreview();
                // With the preview stopped this only destroys the sender, so no stale sender
                // answers the next test's remote client.
                Rec.NdiSendInit();
                Misc.ChanType[Ch] = type;
                Misc.gNDISourceName[Ch] = srcName;
                Misc.gChanName[Ch] = chanName;
                Misc.gChanEnabled[Ch] = enabled;
                Misc.gRecWidth[Ch] = w;
                Misc.gRecHeight[Ch] = h;
                Rec.FixSize();
                App.Form.SetAllRecButtons();
                App.Form.SaveSettingsTask(true);
            });
            source.Kill();
            source.WaitForExit();
            source.Dispose();
        }
    }
}
