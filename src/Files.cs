using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Screener
{
    /// <summary>
    /// Clip files in the storage folder: the x.xml sidecar beside each x.mp4, the scan that fills
    /// ClipList, renames, and the names of new clips.
    /// </summary>
    public class Files
    {
        // The start timecode is saved on a worker thread and the duration on the UI thread, into
        // the same sidecar, so the read-merge-write is serialised.
        private static readonly object ClipInfoLock = new object();

        /// <summary>
        /// Whole text of a file, or "" when it is missing or unreadable. Never throws: the player
        /// calls it without a try.
        /// </summary>
        public static string ReadTextFile(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    return "";
                }
                // ReadWrite sharing, so a file still open for writing elsewhere can be read.
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader sr = new StreamReader(fs, Encoding.UTF8, true))
                {
                    return sr.ReadToEnd();
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Writes the clip's sidecar (clipPath with ".mp4" replaced by ".xml"), keeping the stored
        /// value wherever the argument is "", 0 or -1 (0 for fps).
        /// </summary>
        public static void SaveClipInfo(string clipPath, string startTc, string duration, string color, int vidWidth, bool paused, int progressive, float fps)
        {
            // A stop within the first second clears the file name, so the start-TC save can get
            // the bare storage folder.
            if (string.IsNullOrEmpty(clipPath) || !clipPath.EndsWith(".mp4", StringComparison.Ordinal))
            {
                return;
            }
            string xmlPath = clipPath.Replace(".mp4", ".xml");
            lock (ClipInfoLock)
            {
                try
                {
                    string old = ReadTextFile(xmlPath);
                    string tc = Keep(startTc, "<StartTc>", old);
                    string dur = Keep(duration, "<Duration>", old);
                    string width = Keep(vidWidth == 0 ? "" : vidWidth.ToString(CultureInfo.InvariantCulture), "<VidWidth>", old);
                    string clr = Keep(color, "<Color>", old);
                    string prog = Keep(progressive == -1 ? "" : progressive.ToString(CultureInfo.InvariantCulture), "<Progressive>", old);
                    string rate = Keep(fps == 0f ? "" : fps.ToString(CultureInfo.InvariantCulture), "<Fps>", old);

                    StringBuilder sb = new StringBuilder();
                    sb.Append("<ClipInfo>\r\n");
                    sb.Append("  <StartTc>").Append(tc).Append("</StartTc>\r\n");
                    sb.Append("  <Duration>").Append(dur).Append("</Duration>\r\n");
                    sb.Append("  <VidWidth>").Append(width).Append("</VidWidth>\r\n");
                    sb.Append("  <Color>").Append(clr).Append("</Color>\r\n");
                    // Always written: the player stops reading the sidecar when Paused is absent.
                    sb.Append("  <Paused>").Append(paused.ToString()).Append("</Paused>\r\n");
                    sb.Append("  <Progressive>").Append(prog).Append("</Progressive>\r\n");
                    sb.Append("  <Fps>").Append(rate).Append("</Fps>\r\n");
                    sb.Append("</ClipInfo>\r\n");
                    File.WriteAllText(xmlPath, sb.ToString());
                }
                catch
                {
                }
            }
        }

        private static string Keep(string value, string tag, string oldXml)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }
            return Misc.ParseXmlTag(tag, oldXml);
        }

        /// <summary>
        /// Renames a clip or one of its sibling files. A missing source, an existing target and IO
        /// errors all leave things as they are.
        /// </summary>
        public void RenameFile(string from, string to)
        {
            try
            {
                if (!File.Exists(from) || File.Exists(to))
                {
                    return;
                }
                File.Move(from, to);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Appends every file in root whose name ends with pattern (minus its "*") to ClipList, with
        /// the values of its sidecar. "*.mp4" does not match "x.mp4.hidden".
        /// </summary>
        public void FillFilesNew(string root, string pattern)
        {
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
            {
                return;
            }
            string ending = pattern.Replace("*", "");
            string[] names;
            try
            {
                names = Directory.GetFiles(root);
            }
            catch
            {
                return;
            }
            // Windows lists a folder by name, Linux in no fixed order; Clip Maintenance shows this
            // scan unsorted after a rename.
            Array.Sort(names, StringComparer.OrdinalIgnoreCase);
            foreach (string path in names)
            {
                string name = Path.GetFileName(path);
                if (!name.EndsWith(ending, StringComparison.Ordinal))
                {
                    continue;
                }
                string dir = Path.GetDirectoryName(path);
                string writeTime = "";
                try
                {
                    writeTime = File.GetLastWriteTime(path).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
                }
                catch
                {
                }
                string xml = ReadTextFile(Path.Combine(dir, name.Replace(".mp4", ".xml")));
                string picon = Path.Combine(dir, name.Replace(".mp4", ".jpg"));
                int width = Misc.ValInt(Misc.ParseXmlTag("<VidWidth>", xml));
                // Height follows the player's rule: 1280 gives 720, any other width 1080.
                int height = width == 1280 ? 720 : 1080;
                bool paused = Misc.ParseXmlTag("<Paused>", xml).ToLower() == "true";
                ClipList.AddClip(name, writeTime, Misc.ParseXmlTag("<Duration>", xml), picon, Misc.ParseXmlTag("<StartTc>", xml),
                    Misc.ValInt(Misc.ParseXmlTag("<Color>", xml)), width, height, paused);
            }
        }

        // The last name given to each channel. A roll-over or split restarts the channel within
        // the same second, and a repeated name would make the new clip overwrite the one just closed.
        private readonly string[] lastDateTime = new string[Misc.gMaxChans];

        public string DateTime4FileName(int chan)
        {
            string s;
            while ((s = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss", CultureInfo.InvariantCulture)) == lastDateTime[chan])
            {
                System.Threading.Thread.Sleep(20);
            }
            lastDateTime[chan] = s;
            return s;
        }

        /// <summary>
        /// Full path of the next template-named clip. A name already taken (on disk, hidden, or
        /// being recorded by the other channel) comes back with " (1)", which tells the caller to
        /// advance the counter and ask again.
        /// </summary>
        public string MakeNextClipNameFromTemplate(int chan)
        {
            NumericUpDown[] counters = { Misc.gParent.FieldUpDown1, Misc.gParent.FieldUpDown2, Misc.gParent.FieldUpDown3 };
            string fields = "";
            for (int i = 0; i < 3; i++)
            {
                if (!Misc.gFieldOnOff[i])
                {
                    continue;
                }
                if (fields.Length > 0)
                {
                    fields += "_";
                }
                fields += Misc.gFieldText[i] + ((int)counters[i].Value).ToString(CultureInfo.InvariantCulture);
            }

            string name = Misc.gChanName[chan];
            if (fields.Length > 0)
            {
                name = Misc.ChanNameInFront ? name + "_" + fields : fields + "_" + name;
            }
            if (Misc.DateTimeInClipName)
            {
                name += "_" + DateTime4FileName(chan);
            }

            string path = Misc.gStorageRoot + name + ".mp4";
            bool taken = File.Exists(path) || File.Exists(path + ".hidden");
            for (int i = 0; i < Misc.gMaxChans; i++)
            {
                if (i != chan && Misc.gRecording[i] && Misc.gCurrentFileName[i] == name + ".mp4")
                {
                    taken = true;
                }
            }
            if (taken)
            {
                return Misc.gStorageRoot + name + " (1).mp4";
            }
            return path;
        }
    }
}
