/*
 * Test helpers that point channels at an NDI source played by the ndi-tool process, switch on
 * template clip naming, and reach the main window's private controls, key handling, ffprobe output
 * and clip sidecars. RecChannels saves each listed channel's type, source name, enabled flag and
 * record size, then points the channel at the new source and starts its preview. Its Dispose stops
 * recording and preview and puts the saved values back. Naming does the same for the naming flags
 * and the three counters. Both are meant to wrap a test body in a using block, so the restore runs
 * even when an assertion fails.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Screener.Tests
{
    /// <summary>
    /// Channels fed by `out/ndi-tool source NAME` (one process, killed on Dispose), switched on as
    /// MainForm does after Setup; Dispose stops any recording and puts the channels' globals back.
    /// </summary>
    public sealed class RecChannels : IDisposable
    {
        /// <summary>
        /// Full NDI name of this process's source, as found in the source list; every listed
        /// channel's gNDISourceName is set to it.
        /// </summary>
        public readonly string Source;
        private readonly Process tool;
        /// <summary>
        /// Channel numbers given to the constructor. The saved-value arrays below hold two entries
        /// and are indexed by channel number, so only 0 and 1 are valid.
        /// </summary>
        private readonly int[] chans;
        private readonly int[] type = new int[2];
        private readonly string[] name = new string[2];
        private readonly bool[] enabled = new bool[2];
        private readonly int[] w = new int[2], h = new int[2];

        public RecChannels(params int[] channels)
        {
            App.Start();
            App.ClearStorage();
            chans = channels;
            // Includes this process's id so that the suffix search below can match only the source
            // this process started.
            string id = "Rec" + Process.GetCurrentProcess().Id;
            tool = Process.Start(new ProcessStartInfo("./ndi-tool", "source " + id) { UseShellExecute = false, RedirectStandardOutput = true });
            string found = null;
            // WaitFor polls the lambda. The assignment inside it keeps the last matched name, so
            // found holds the source once the wait succeeds.
            Assert.True(App.WaitFor(() => (found = App.Ui(() =>
            {
                // Asks for a fresh source list before each scan, so a source that appears late is
                // still found.
                NDISources.GetSources();
                // Matches on the " (id)" suffix only, because the part before it is the host name
                // that ndi-tool puts in front.
                return NDISources.SourceList.Select(s => Misc.Utf82String(s.p_ndi_name, 0)).FirstOrDefault(n => n.EndsWith(" (" + id + ")"));
            })) != null), "source not found");
            Source = found;
            App.Ui(() =>
            {
                foreach (int ch in chans)
                {
                    // Saves the values before changing them; Dispose writes these back.
                    type[ch] = Misc.ChanType[ch];
                    name[ch] = Misc.gNDISourceName[ch];
                    enabled[ch] = Misc.gChanEnabled[ch];
                    w[ch] = Misc.gRecWidth[ch];
                    h[ch] = Misc.gRecHeight[ch];
                    Misc.ChanType[ch] = 1;
                    Misc.gNDISourceName[ch] = Source;
                    // The channel counts as enabled only if StartPreview returned true.
                    Misc.gChanEnabled[ch] = App.Form.Rec[ch].StartPreview();
                }
                // Runs once, after every channel is set, so the record buttons show the new
                // enabled states.
                App.Form.SetAllRecButtons();
            });
            // Frames flow once the record size follows the source's (Dispose puts it back).
            Assert.True(App.WaitFor(() => chans.All(ch => Misc.gChanEnabled[ch] && Misc.gRecWidth[ch] == 1280)), "no frames");
        }

        /// <summary>
        /// Stops recording before preview so any open clip is closed first. The record size is
        /// restored before FixSize, so FixSize applies the saved width and height.
        /// </summary>
        public void Dispose()
        {
            App.Ui(() =>
            {
                foreach (int ch in chans)
                {
                    App.Form.Rec[ch].StopRecord();
                    App.Form.Rec[ch].StopPreview();
                    App.Form.Rec[ch].NdiSendInit();
                    Misc.ChanType[ch] = type[ch];
                    Misc.gNDISourceName[ch] = name[ch];
                    Misc.gChanEnabled[ch] = enabled[ch];
                    Misc.gRecWidth[ch] = w[ch];
                    Misc.gRecHeight[ch] = h[ch];
                    App.Form.Rec[ch].FixSize();
                }
                App.Form.SetAllRecButtons();
            });
            // The tool is killed only after every channel has stopped its preview.
            tool.Kill();
            tool.WaitForExit();
            tool.Dispose();
        }
    }

    /// <summary>Template naming with Act, Scene and Take on, counters at 1; Dispose puts the naming back.</summary>
    public sealed class Naming : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so they capture the naming settings
        /// as they were before the constructor changes them.
        /// </summary>
        private readonly bool template = Misc.gTemplateNaming, front = Misc.ChanNameInFront, dateTime = Misc.DateTimeInClipName;
        /// <summary>
        /// A copy, so the constructor's writes to gFieldOnOff do not alter the saved values.
        /// </summary>
        private readonly bool[] onOff = (bool[])Misc.gFieldOnOff.Clone();
        private readonly decimal[] counters;

        public Naming()
        {
            counters = App.Ui(() => Counters().Select(c => c.Value).ToArray());
            Misc.gTemplateNaming = true;
            Misc.ChanNameInFront = false;
            Misc.DateTimeInClipName = false;
            for (int i = 0; i < 3; i++)
            {
                Misc.gFieldOnOff[i] = true;
            }
            // With all counters at 1, the first template name is Act1_Scene1_Take1.
            App.Ui(() => Array.ForEach(Counters(), c => c.Value = 1));
        }

        /// <summary>
        /// The array order matches the gFieldOnOff indexes. The third box is the counter the tests
        /// see advance after a take.
        /// </summary>
        private static NumericUpDown[] Counters()
        {
            return new[] { App.Form.FieldUpDown1, App.Form.FieldUpDown2, App.Form.FieldUpDown3 };
        }

        public void Dispose()
        {
            Misc.gTemplateNaming = template;
            Misc.ChanNameInFront = front;
            Misc.DateTimeInClipName = dateTime;
            onOff.CopyTo(Misc.gFieldOnOff, 0);
            App.Ui(() =>
            {
                for (int i = 0; i < 3; i++)
                {
                    Counters()[i].Value = counters[i];
                }
                // Saves the restored naming, so a persisted settings file is left as it was.
                App.Form.SaveSettingsTask(true);
            });
        }
    }

    public static class Take
    {
        /// <summary>
        /// Matches both public and private instance fields, so tests can reach a recorder's private
        /// controls.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Looks up the field on the object's runtime type. A wrong field name makes GetField
        /// return null and the call fail; a wrong T fails the cast. This does not go through
        /// App.Ui.
        /// </summary>
        public static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, Any).GetValue(o);
        }

        public static Button Btn(int ch, string name)
        {
            return Get<Button>(App.Form.Rec[ch], name);
        }

        public static void Click(int ch, string name)
        {
            App.Ui(() => Btn(ch, name).PerformClick());
        }

        /// <summary>A key press as the main window gets it.</summary>
        public static void Key(Keys k)
        {
            // Calls the protected ProcessCmdKey with an empty Message, so only the key data drives
            // the handler.
            App.Ui(() => typeof(MainForm).GetMethod("ProcessCmdKey", Any).Invoke(App.Form, new object[] { new Message(), k }));
        }

        /// <summary>ffprobe's view of a clip: "h264 960x540 aac" and its duration in seconds.</summary>
        public static Tuple<string, double> Probe(string mp4)
        {
            // ffprobe prints one bare value per line. A clip with one video and one audio stream
            // gives five lines, e.g. h264, 960, 540, aac, then the duration; audio streams have no
            // width or height.
            var psi = new ProcessStartInfo("ffprobe", "-v error -show_entries stream=codec_name,width,height:format=duration -of default=nw=1:nk=1 \"" + mp4 + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process p = Process.Start(psi))
            {
                string[] v = p.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                // The output is read to the end before waiting, so a full pipe cannot block the
                // child process.
                p.WaitForExit();
                Assert.True(v.Length == 5, "ffprobe: " + string.Join(" ", v));
                // Invariant culture, so the duration's decimal point parses the same under any
                // locale.
                return Tuple.Create(v[0] + " " + v[1] + "x" + v[2] + " " + v[3], double.Parse(v[4], CultureInfo.InvariantCulture));
            }
        }

        /// <summary>A sidecar tag's value.</summary>
        public static string Tag(string mp4, string tag)
        {
            // The sidecar path is the clip path with ".mp4" replaced by ".xml".
            return Misc.ParseXmlTag("<" + tag + ">", File.ReadAllText(mp4.Replace(".mp4", ".xml")));
        }

        public static double Seconds(string tc)
        {
            // Converts timecode to seconds assuming 29.97 frames per second.
            return TcMath.Tc2Frames(tc) / 29.97;
        }

        public static string[] Clips()
        {
            // Sorted, so tests can compare file lists in a fixed order.
            return Directory.GetFiles(App.Storage, "*.mp4").OrderBy(f => f).ToArray();
        }
    }
}
