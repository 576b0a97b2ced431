/*
 * The main window creates one Recorder control per channel and loads the saved settings. On Load
 * it starts NDI discovery, sync and each enabled channel's preview, runs the first clip scan, and
 * registers every control with ReSize at the starting size. Starts and stops come from the
 * recorders, the gang methods and the Ctrl/Alt function keys, and each of them arms
 * GetNewClipsTimer, whose one-shot tick rescans the storage folder into ClipList and refills the
 * grid. Setup is modal, and threads are held while it is open; on Ok only the channels whose
 * preview key changed are restarted, through ApplySettings. Closing saves the settings, then shuts
 * down the player, the channels, the sync and NDI in that order.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Screener
{
    /// <summary>
    /// The main window: both channel recorders side by side, the clip list, the clip-name
    /// counters and the clip player. Other classes reach it through Misc.gParent.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Filled in the constructor, and the index is the channel number used by every Misc.g*
        /// per-channel array and by MyChan.
        /// </summary>
        public Recorder[] Rec = new Recorder[Misc.gMaxChans];

        /// <summary>
        /// Non-null exactly while the Setup dialog is open. Preview, meters and the NDI remote
        /// handling read it from their own threads and pause while it is set.
        /// </summary>
        public volatile Setup setup;

        /// <summary>
        /// One bit per recording channel, kept by Recorder.
        /// </summary>
        public int LastChanRecorded = 0;

        /// <summary>
        /// Frame count of the last LTC reader value, written by the reader thread.
        /// </summary>
        public volatile int LtcReaderFrms;

        /// <summary>
        /// Set while GetDaClips rebuilds ClipList, so a clip is not renamed during a scan.
        /// </summary>
        private volatile bool GettingClips;
        /// <summary>
        /// Makes GetDaClips one scan at a time, so a timer-driven scan and a worker's scan cannot
        /// interleave ClearAll and the fills on the shared ClipList.
        /// </summary>
        private readonly object LockGetClips = new object();

        /// <summary>
        /// Stays null until MainFormLoad, so MainFormResize ignores any resize that happens before
        /// the controls are registered.
        /// </summary>
        private ReSize rs;

        #region Init

        public MainForm()
        {
            // Settings, the player and the helper tools are opened by relative name.
            Directory.SetCurrentDirectory(Application.StartupPath);
            // Set before any recorder or setting exists; Files.MakeNextClipNameFromTemplate reads
            // the name counters through it.
            Misc.gParent = this;
            // Misc.UpdateActivity logs at Info, so this level puts the activity log in logs/.
            PiLogger.SystemDebugLevel = PiLogger.DebugLevel.Info;
            InitializeComponent();
            // Called only after InitializeComponent, since ClipListDG exists only from then.
            Misc.SetDoubleBuffered(ClipListDG);

            // Rec[0] must exist before GetSettings, which sets its GangRecord box.
            for (int i = 0; i < Misc.gMaxChans; i++)
            {
                Rec[i] = new Recorder();
                Rec[i].MyChan = i;
                // Channels sit 698 pixels apart: channel 0 at x 4 and channel 1 at x 702, the same
                // column as the player controls below.
                Rec[i].Location = new Point(4 + i * 698, 4);
                Rec[i].Name = "Rec" + i.ToString();
                Controls.Add(Rec[i]);
            }
            Settings.GetSettings(ClipListSort);
            Settings.GetActSceneTake();
            SetFieldLabels();
            // Wired only now, so loading the saved index does not refill or save.
            ClipListSort.SelectedIndexChanged += ClipListSortSelectedIndexChanged;
            Misc.UpdateActivity("Start " + Misc.gProgramName);
        }

        private void MainFormLoad(object sender, EventArgs e)
        {
            // Preview threads marshal onto the form, so the channels start only once its handle
            // exists.
            NDISources.InitFind();
            ArdSync.ComPort = Misc.ArduinoComm;
            ArdSync.StartSync();
            for (int i = 0; i < Misc.gMaxChans; i++)
            {
                Rec[i].FixSize();
                if (Misc.gChanEnabled[i])
                {
                    // The flag is replaced by StartPreview's result, so a channel whose preview
                    // fails counts as disabled from here on, and SetAllRecButtons then covers its
                    // buttons.
                    Misc.gChanEnabled[i] = Rec[i].StartPreview();
                }
            }
            SetLtcPanel();
            SetAllRecButtons();
            // The first scan runs synchronously on the UI thread, before the grid is filled for
            // the first time.
            GetDaClips();
            Misc.FillClipDG(ClipListDG, false);

            // Registered at the starting size; every later ratio divides by it.
            rs = new ReSize();
            // Takes height first, then width.
            rs.SetMainSize(Height, Width);
            foreach (Control c in Controls)
            {
                // Buttons, up-downs, combo boxes, SubClipGroup and labels other than PlayerTitle
                // and LScrubBar are registered with 4, everything else with 0. Only the form's
                // direct children are registered; each Recorder gets 0 and is resized by its own
                // FixSize in MainFormResize.
                rs.AddControl(c, (c is Button || c is NumericUpDown || c is ComboBox || c == SubClipGroup || (c is Label && c != PlayerTitle && c != LScrubBar)) ? 4 : 0);
            }
        }

        private void MainFormShown(object sender, EventArgs e)
        {
            // The recorders' own Load places HideButtons, so the buttons are set again here.
            SetAllRecButtons();
        }

        private void SetFieldLabels()
        {
            FieldLabel1.Text = Misc.gFieldText[0];
            FieldLabel2.Text = Misc.gFieldText[1];
            FieldLabel3.Text = Misc.gFieldText[2];
        }

        private void SetLtcPanel()
        {
            Rec[0].LtcReaderPanel.Visible = Misc.LtcReaderVisible;
            if (Misc.LtcReaderVisible)
            {
                Rec[0].LtcReaderPanel.BringToFront();
            }
        }

        #endregion Init

        #region Recording

        /// <summary>
        /// Adds one to the last enabled field's counter. Only template names use the counters.
        /// </summary>
        public void IncrAutoNaming()
        {
            // Without a template the counters stay as they are and nothing is saved.
            if (!Misc.UseClipNamingTemplate())
            {
                return;
            }
            NumericUpDown[] ups = { FieldUpDown1, FieldUpDown2, FieldUpDown3 };
            // Walks from field 3 down, so only the highest-numbered enabled field moves. With
            // fields 1 and 2 on and 3 off, FieldUpDown2 goes from 5 to 6 and FieldUpDown1 stays.
            // At Maximum the value stays put, and the break still stops any carry into a lower
            // field.
            for (int i = 2; i >= 0; i--)
            {
                if (Misc.gFieldOnOff[i])
                {
                    if (ups[i].Value < ups[i].Maximum)
                    {
                        ups[i].Value++;
                    }
                    break;
                }
            }
            // Saved without waiting, so the new counter survives a restart.
            SaveSettingsTask(false);
        }

        /// <summary>
        /// Starts every enabled channel that is not recording. Gang starts skip the storage check
        /// and the clip list timer in StartRecordProc, so both are done here.
        /// </summary>
        public void GangRecordStart()
        {
            // With no storage root set, nothing starts.
            if (string.IsNullOrEmpty(Misc.gStorageRoot))
            {
                MessageBox.Show("You must have a Storage Path Defined!", Misc.gProgramName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            try
            {
                // Also succeeds when the folder already exists; a failure is ignored and the
                // channels still try to start.
                Directory.CreateDirectory(Misc.gStorageRoot);
            }
            catch
            {
            }
            Cursor = Cursors.WaitCursor;
            for (int i = 0; i < Misc.gMaxChans; i++)
            {
                if (Rec[i] != null && Misc.gChanEnabled[i] && !Misc.gRecording[i])
                {
                    // The true argument marks a gang start.
                    Rec[i].StartRecordProc(true);
                }
            }
            Cursor = Cursors.Default;
            SetAllRecButtons();
            // One-shot rescan three seconds after the starts; GangStopRecord arms it at one
            // second.
            GetNewClipsTimer.Interval = 3000;
            GetNewClipsTimer.Enabled = true;
        }

        /// <summary>
        /// Stops every recording channel the way a single Stop click does.
        /// </summary>
        public void GangStopRecord()
        {
            // While this lock is held, no other code that takes Misc.LockRollOver can run between
            // the channel stops.
            lock (Misc.LockRollOver)
            {
                Cursor = Cursors.WaitCursor;
                for (int i = 0; i < Misc.gMaxChans; i++)
                {
                    if (Rec[i] != null && Misc.gRecording[i])
                    {
                        Rec[i].StopRecord();
                    }
                }
                Cursor = Cursors.Default;
                SetAllRecButtons();
                Misc.gHoldThreads = false;
                GetNewClipsTimer.Interval = 1000;
                GetNewClipsTimer.Enabled = true;
            }
        }

        /// <summary>
        /// A disabled channel gets HideButtons over its record, stop and pause buttons. Pause is
        /// enabled only while the channel records. The gang box shows when both channels are on.
        /// </summary>
        public void SetAllRecButtons()
        {
            for (int i = 0; i < Misc.gMaxChans; i++)
            {
                Recorder r = Rec[i];
                if (r == null)
                {
                    continue;
                }
                // StartRecord's position is moved from RecGroup's coordinates into the recorder's,
                // and the width runs from StartRecord's left edge to PauseRecording's right edge.
                // With RecGroup at x 10, StartRecord at 6 and PauseRecording's right edge at 300,
                // the cover is placed at x 16 and is 294 wide.
                r.HideButtons.SetBounds(r.RecGroup.Left + r.StartRecord.Left, r.RecGroup.Top + r.StartRecord.Top,
                    r.PauseRecording.Right - r.StartRecord.Left, r.StartRecord.Height);
                r.HideButtons.Visible = !Misc.gChanEnabled[i];
                if (!Misc.gChanEnabled[i])
                {
                    // Brought on top so it is drawn over the buttons and takes the mouse in their
                    // area.
                    r.HideButtons.BringToFront();
                }
                r.PauseRecording.Enabled = Misc.gRecording[i];
            }
            // The gang box lives only on Rec[0] and looks only at channels 0 and 1.
            Rec[0].GangRecord.Visible = Misc.gChanEnabled[0] && Misc.gChanEnabled[1];
        }

        private void RestartChan(int ch, System.Windows.Forms.Timer t)
        {
            // Disabled first, which makes each timer one-shot: whatever enables it gets a single
            // restart about 100 ms later.
            t.Enabled = false;
            // Once the form is closing, a pending restart does nothing.
            if (Misc.gShutDown || Rec[ch] == null)
            {
                return;
            }
            // The DeckLink input changed format; the channel restarts in the new mode.
            Rec[ch].StopPreview();
            // Runs between the stop and the start, so StartPreview gets the resolution
            // FixResolution sets.
            Misc.FixResolution(ch);
            if (Misc.gChanEnabled[ch])
            {
                Misc.gChanEnabled[ch] = Rec[ch].StartPreview();
            }
        }

        private void RestartChan1Tick(object sender, EventArgs e)
        {
            RestartChan(0, RestartChan1);
        }

        private void RestartChan2Tick(object sender, EventArgs e)
        {
            RestartChan(1, RestartChan2);
        }

        #endregion Recording

        #region ClipList

        /// <summary>
        /// Blocks while a clip scan runs, at most five seconds.
        /// </summary>
        public void WaitNotGettingClips()
        {
            // After 5000 ms it returns even if the scan is still running, so a caller cannot
            // assume the scan has finished.
            Stopwatch sw = Stopwatch.StartNew();
            while (GettingClips && sw.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Rebuilds and sorts ClipList, hidden clips included. It may run on a worker while the UI
        /// thread waits for it, so it never marshals onto the UI thread. SortList only reads
        /// ClipListSort.SelectedIndex, a plain field in Mono's ComboBox, so a worker may call it.
        /// </summary>
        public void GetDaClips()
        {
            lock (LockGetClips)
            {
                // Set inside the lock but polled without it by WaitNotGettingClips; the finally
                // clears it even when a fill throws.
                GettingClips = true;
                try
                {
                    // The list is cleared, filled with visible clips and then with hidden ones,
                    // and sorted once over both.
                    ClipList.ClearAll();
                    Misc.gFiles.FillFilesNew(Misc.gStorageRoot, "*.mp4");
                    // The first pass's ending ".mp4" does not match "x.mp4.hidden", so each file
                    // is listed exactly once.
                    Misc.gFiles.FillFilesNew(Misc.gStorageRoot, "*.mp4.hidden");
                    ClipList.SortList();
                }
                finally
                {
                    GettingClips = false;
                }
            }
        }

        /// <summary>
        /// Rescans the storage folder and refills the grid, keeping the selected clip.
        /// </summary>
        public void RefreshClipList()
        {
            if (InvokeRequired)
            {
                // Returns at once; the rescan runs later on the UI thread, and the caller does not
                // wait for it.
                BeginInvoke((MethodInvoker)RefreshClipList);
                return;
            }
            // Remembered by name, because the rescan and refill can change the row order; after
            // the refill it is looked up again in the new grid.
            string sel = SelectedClipName();
            GetDaClips();
            Misc.FillClipDG(ClipListDG, false);
            if (!string.IsNullOrEmpty(sel))
            {
                Misc.DGSelectItem(ClipListDG, Misc.FindClipInDG(ClipListDG, sel));
            }
        }

        private string SelectedClipName()
        {
            if (ClipListDG.SelectedRows.Count == 0)
            {
                return "";
            }
            return Misc.GetClipNameFromDG(ClipListDG, ClipListDG.SelectedRows[0].Index);
        }

        private void GetNewClipsTimerTick(object sender, EventArgs e)
        {
            // One-shot: a start or stop sets it again.
            GetNewClipsTimer.Enabled = false;
            RefreshClipList();
        }

        private void ClipListSortSelectedIndexChanged(object sender, EventArgs e)
        {
            // A new order re-sorts the ClipList already in memory without touching the disk, then
            // refills the grid and saves the index.
            ClipList.SortList();
            Misc.FillClipDG(ClipListDG, false);
            SaveSettingsTask(false);
        }

        private void ClipListDGCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            Misc.ClipListDGCellPainting(sender, e);
        }

        private void ClipListDGCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the column header.
            if (e.RowIndex < 0)
            {
                return;
            }
            string name = Misc.GetClipNameFromDG(ClipListDG, e.RowIndex);
            // Hidden clips, whose names end in ".hidden", are not loaded into the player.
            if (string.IsNullOrEmpty(name) || name.EndsWith(".hidden"))
            {
                return;
            }
            Cursor = Cursors.WaitCursor;
            // No separator is added, so gStorageRoot must end with one;
            // Files.MakeNextClipNameFromTemplate joins paths the same way.
            VLcPlayer.LoadClip(Misc.gStorageRoot + name);
            Cursor = Cursors.Default;
        }

        private void ClipsClick(object sender, EventArgs e)
        {
            using (ClipMaint cm = new ClipMaint(Misc.gProgramName, this))
            {
                cm.ShowDialog(this);
            }
            // Rescanned after the dialog closes, so whatever it renamed or hid on disk shows in
            // the grid.
            RefreshClipList();
        }

        #endregion ClipList

        #region Settings

        /// <summary>
        /// Saves Screener.xml. SaveSettings marshals onto the UI thread, so on that thread it runs
        /// directly; from another thread it runs on a task, awaited only when wait is true.
        /// </summary>
        public void SaveSettingsTask(bool wait)
        {
            // InvokeRequired needs a window handle, so before the handle exists, as in the
            // constructor, or after disposal, nothing is saved.
            if (!IsHandleCreated || IsDisposed)
            {
                return;
            }
            if (!InvokeRequired)
            {
                Settings.SaveSettings(ClipListSort);
                return;
            }
            // With wait true, the calling thread blocks until the UI thread has run the marshalled
            // save, so the UI thread must not be waiting on that caller at the same moment.
            Task t = Task.Run(() => Settings.SaveSettings(ClipListSort));
            if (wait)
            {
                t.Wait();
            }
        }

        /// <summary>
        /// Applies globals a remote Setup message changed. restartDeckLink restarts every
        /// channel, otherwise each channel whose bit is set in restartNdiBits.
        /// </summary>
        public void UpdateSettingsFromRemoteChange(bool restartDeckLink, int restartNdiBits)
        {
            // Sets one bit per channel: with two channels, 1 << 2 = 4 and 4 - 1 = 3, binary 11.
            ApplySettings(restartDeckLink ? (1 << Misc.gMaxChans) - 1 : restartNdiBits);
        }

        /// <summary>
        /// Restarts the channels in restartBits that are not recording, then refreshes names,
        /// overlays, buttons and the clip list, and saves.
        /// </summary>
        private void ApplySettings(int restartBits)
        {
            for (int i = 0; i < Misc.gMaxChans; i++)
            {
                if (Rec[i] == null)
                {
                    continue;
                }
                // A recording channel is skipped even when its bit is set, and its preview keeps
                // running unchanged.
                if ((restartBits & (1 << i)) != 0 && !Misc.gRecording[i])
                {
                    // StartPreview replaces the NDI sender itself; ShutDown only drops it, so it
                    // is kept for a channel that is switched off.
                    if (Misc.gChanEnabled[i])
                    {
                        Rec[i].StopPreview();
                        Misc.gChanEnabled[i] = Rec[i].StartPreview();
                    }
                    else
                    {
                        Rec[i].ShutDown();
                    }
                }
                // Size, logo and the remote storage info are refreshed on every channel, whether
                // or not it was restarted.
                Rec[i].FixSize();
                Rec[i].SetLogo(true);
                if (Rec[i].NdiSender != null)
                {
                    Rec[i].NdiSender.UpdateStorage4Remote();
                }
            }
            SetLtcPanel();
            SetFieldLabels();
            SetAllRecButtons();
            RefreshClipList();
            SaveSettingsTask(false);
        }

        /// <summary>
        /// What a channel's preview depends on; a change means the channel restarts.
        /// </summary>
        private string ChanKey(int i)
        {
            // Booleans render as "True" or "False", and the whole string is compared. gFullRes is
            // shared, so changing it marks every channel for a restart.
            return Misc.gChanEnabled[i] + "|" + Misc.ChanType[i] + "|" + Misc.gNDISourceName[i] + "|" + Misc.gBMDDisplayMode[i] + "|" +
                Misc.gChanName[i] + "|" + Misc.gFullRes + "|" + Misc.gRecWidth[i];
        }

        private void SetupClick(object sender, EventArgs e)
        {
            string[] before = new string[Misc.gMaxChans];
            for (int i = 0; i < Misc.gMaxChans; i++)
            {
                before[i] = ChanKey(i);
            }
            // Raised before the dialog is created, and lowered again on both the Ok and the Cancel
            // path.
            Misc.gHoldThreads = true;
            setup = new Setup(Misc.gProgramName);
            setup.ShowDialog(this);
            // BailOut is read before Dispose.
            bool ok = !setup.BailOut;
            setup.Dispose();
            // Ok and Cancel leave the threads held; they are released here in both cases.
            Misc.gHoldThreads = false;
            setup = null;
            if (!ok)
            {
                // Cancel put back the live watermark values.
                for (int i = 0; i < Misc.gMaxChans; i++)
                {
                    // Cancel restarts nothing and saves nothing.
                    Rec[i].SetLogo(true);
                }
                return;
            }
            int bits = 0;
            for (int i = 0; i < Misc.gMaxChans; i++)
            {
                if (ChanKey(i) != before[i])
                {
                    // If only channel 1's key differs, bits is 2: only that channel restarts, but
                    // names, buttons and the clip list are still refreshed for all channels and
                    // the settings are saved.
                    bits |= 1 << i;
                }
            }
            ApplySettings(bits);
        }

        #endregion Settings

        #region Player

        /// <summary>
        /// Ejects the clip and resets the player controls that LoadClip set up.
        /// </summary>
        public void EjectPlayer(bool restart)
        {
            VLcPlayer.EjectClip(restart);
            VLcPlayer.ClipName = "";
            SubClipGroup.Visible = false;
            LScrubBar.Enabled = false;
            // "000" parses to 0, so the bar is drawn empty and grey while the bar is disabled.
            LScrubBar.Text = "000";
            PlayerTitle.Text = "";
        }

        private void PlayClick(object sender, EventArgs e)
        {
            VLcPlayer.PlayerPlay();
        }

        private void StopClick(object sender, EventArgs e)
        {
            VLcPlayer.PlayerStop();
        }

        private void EjectClick(object sender, EventArgs e)
        {
            EjectPlayer(true);
        }

        /// <summary>
        /// The scrub bar's Text is the percent played; the bar is drawn over the label.
        /// </summary>
        private void LScrubBarPaint(object sender, PaintEventArgs e)
        {
            int pc;
            // Unparsable text leaves pc at 0, and the clamp keeps it between 0 and 100. The width
            // is multiplied before dividing: a 496-pixel bar at 50 fills 248 pixels.
            int.TryParse(LScrubBar.Text, out pc);
            pc = Math.Max(0, Math.Min(100, pc));
            Rectangle r = LScrubBar.ClientRectangle;
            e.Graphics.Clear(Color.Black);
            using (SolidBrush b = new SolidBrush(LScrubBar.Enabled ? Color.FromArgb(34, 175, 238) : Color.Gray))
            {
                e.Graphics.FillRectangle(b, 0, 0, r.Width * pc / 100, r.Height);
            }
        }

        private void LScrubBarTextChanged(object sender, EventArgs e)
        {
            // Invalidated so LScrubBarPaint redraws the bar for the new percent.
            LScrubBar.Invalidate();
        }

        #endregion Player

        #region Form

        /// <summary>
        /// Ctrl+F1/F2 toggle record on a channel and Ctrl+F3 on both; Alt+F1/F2 toggle pause on a
        /// channel and Alt+F3 on each recording channel.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Keys mods = keyData & Keys.Modifiers;
            int ch = -1;
            switch (keyData & Keys.KeyCode)
            {
                case Keys.F1:
                    ch = 0;
                    break;
                case Keys.F2:
                    ch = 1;
                    break;
                case Keys.F3:
                    // F3 stands for both channels, not for a third one.
                    ch = 2;
                    break;
            }
            // The modifiers must be exactly Control or Exactly Alt; Ctrl+Shift+F1, for example,
            // goes to the base handler.
            if (ch < 0 || (mods != Keys.Control && mods != Keys.Alt))
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
            if (mods == Keys.Control)
            {
                if (ch < 2)
                {
                    if (Misc.gRecording[ch])
                    {
                        // PerformClick goes through the recorder's own button handlers, so a
                        // hotkey does what a click does.
                        Rec[ch].StopRec.PerformClick();
                    }
                    else
                    {
                        Rec[ch].StartRecord.PerformClick();
                    }
                }
                else if (Misc.gRecording[0] || Misc.gRecording[1])
                {
                    GangStopRecord();
                }
                else
                {
                    GangRecordStart();
                }
                return true;
            }
            for (int i = 0; i < Misc.gMaxChans; i++)
            {
                // For F1 and F2 no recording check is made here; F3 clicks Pause only on channels
                // that are recording.
                if (ch == i || (ch == 2 && Misc.gRecording[i]))
                {
                    Rec[i].PauseRecording.PerformClick();
                }
            }
            // A handled key returns true, so the focused control never sees it.
            return true;
        }

        private void MainFormResize(object sender, EventArgs e)
        {
            // Skipped while minimized, and before Load has created rs.
            if (rs == null || WindowState == FormWindowState.Minimized)
            {
                return;
            }
            rs.FixMainSizes(this);
            for (int i = 0; i < Misc.gMaxChans; i++)
            {
                Rec[i].FixSize();
            }
        }

        private void MainFormPaint(object sender, PaintEventArgs e)
        {
            Misc.DrawFormBg(e.Graphics, this);
        }

        private void MainFormClosing(object sender, FormClosingEventArgs e)
        {
            // Saved first, because SaveSettingsTask does nothing once the form is disposed.
            SaveSettingsTask(false);
            // Set before anything is stopped, so a pending RestartChan tick returns without
            // restarting its channel.
            Misc.gShutDown = true;
            // Stopped so that no rescan starts during the teardown.
            GetNewClipsTimer.Enabled = false;
            VLcPlayer.ShutDownLibVlc();
            for (int i = 0; i < Misc.gMaxChans; i++)
            {
                if (Rec[i] != null)
                {
                    Rec[i].ShutDown();
                }
            }
            ArdSync.StopSync();
            NDISources.ShutDownNdi();
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the three timers.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Form

        #region Designer

        private IContainer components;
        /// <summary>
        /// Public because Settings.GetSettings and SaveSettings take it as an argument.
        /// </summary>
        public ComboBox ClipListSort;
        public DataGridView ClipListDG;
        private DataGridViewImageColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private Label ClipListLabel;
        private Button SetupButton;
        private Button ClipsButton;
        private Label FieldLabel1;
        private Label FieldLabel2;
        private Label FieldLabel3;
        /// <summary>
        /// Public because Files.MakeNextClipNameFromTemplate reads the counters through
        /// Misc.gParent.
        /// </summary>
        public NumericUpDown FieldUpDown1;
        public NumericUpDown FieldUpDown2;
        public NumericUpDown FieldUpDown3;
        public Label PlayerTitle;
        public Panel PlayerPanel;
        public Label LScrubBar;
        private Label CurrentTcLabel;
        public Label CurrentTc;
        private Label ClipDurLabel;
        public Label ClipDur;
        public GroupBox SubClipGroup;
        private Button Play;
        private Button Stop;
        private Button Eject;
        /// <summary>
        /// Its Interval is changed at each use: 3000 ms after a gang start and 1000 ms after a
        /// stop.
        /// </summary>
        public System.Windows.Forms.Timer GetNewClipsTimer;
        public System.Windows.Forms.Timer RestartChan1;
        public System.Windows.Forms.Timer RestartChan2;

        /// <summary>
        /// Builds the controls in code, using loops over arrays for the three name counters, the
        /// two timecode readouts and the three player buttons. Every control is added to Controls
        /// between SuspendLayout and ResumeLayout. The order in which they are added is the order
        /// MainFormLoad registers them with ReSize.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.ClipListSort = new ComboBox();
            this.ClipListDG = new DataGridView();
            this.Column1 = new DataGridViewImageColumn();
            this.Column2 = new DataGridViewTextBoxColumn();
            this.ClipListLabel = new Label();
            this.SetupButton = new Button();
            this.ClipsButton = new Button();
            this.FieldLabel1 = new Label();
            this.FieldLabel2 = new Label();
            this.FieldLabel3 = new Label();
            this.FieldUpDown1 = new NumericUpDown();
            this.FieldUpDown2 = new NumericUpDown();
            this.FieldUpDown3 = new NumericUpDown();
            this.PlayerTitle = new Label();
            this.PlayerPanel = new Panel();
            this.LScrubBar = new Label();
            this.CurrentTcLabel = new Label();
            this.CurrentTc = new Label();
            this.ClipDurLabel = new Label();
            this.ClipDur = new Label();
            this.SubClipGroup = new GroupBox();
            this.Play = new Button();
            this.Stop = new Button();
            this.Eject = new Button();
            this.GetNewClipsTimer = new System.Windows.Forms.Timer(this.components);
            this.RestartChan1 = new System.Windows.Forms.Timer(this.components);
            this.RestartChan2 = new System.Windows.Forms.Timer(this.components);
            ((ISupportInitialize)this.ClipListDG).BeginInit();
            ((ISupportInitialize)this.FieldUpDown1).BeginInit();
            ((ISupportInitialize)this.FieldUpDown2).BeginInit();
            ((ISupportInitialize)this.FieldUpDown3).BeginInit();
            this.SubClipGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // ClipListLabel
            // 
            this.ClipListLabel.BackColor = Color.Transparent;
            this.ClipListLabel.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold);
            this.ClipListLabel.ForeColor = Color.White;
            this.ClipListLabel.Location = new Point(8, 442);
            this.ClipListLabel.Name = "ClipListLabel";
            this.ClipListLabel.Size = new Size(72, 24);
            this.ClipListLabel.Text = "Clip List";
            this.ClipListLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ClipListSort
            // 
            // The item order is the index ClipList.SortList reads.
            this.ClipListSort.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ClipListSort.Font = new Font("Segoe UI", 9.75F);
            this.ClipListSort.Items.AddRange(new object[] { "Name Ascending", "Name Descending", "Date Ascending", "Date Descending", "Color Ascending", "Color Descending" });
            this.ClipListSort.Location = new Point(84, 442);
            this.ClipListSort.Name = "ClipListSort";
            this.ClipListSort.Size = new Size(170, 24);
            this.ClipListSort.TabStop = false;
            this.ClipListSort.SelectedIndex = 0;
            // 
            // ClipListDG
            // 
            this.ClipListDG.AllowUserToAddRows = false;
            this.ClipListDG.AllowUserToDeleteRows = false;
            this.ClipListDG.AllowUserToResizeRows = false;
            this.ClipListDG.BackgroundColor = Color.FromArgb(64, 64, 64);
            this.ClipListDG.BorderStyle = BorderStyle.None;
            this.ClipListDG.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.ClipListDG.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ClipListDG.ColumnHeadersVisible = false;
            this.ClipListDG.Columns.AddRange(new DataGridViewColumn[] { this.Column1, this.Column2 });
            this.ClipListDG.Location = new Point(8, 472);
            this.ClipListDG.MultiSelect = false;
            this.ClipListDG.Name = "ClipListDG";
            this.ClipListDG.ReadOnly = true;
            this.ClipListDG.RowHeadersVisible = false;
            this.ClipListDG.RowTemplate.Height = 56;
            this.ClipListDG.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.ClipListDG.ShowCellErrors = false;
            this.ClipListDG.ShowCellToolTips = false;
            this.ClipListDG.ShowEditingIcon = false;
            this.ClipListDG.ShowRowErrors = false;
            this.ClipListDG.Size = new Size(560, 340);
            this.ClipListDG.TabStop = false;
            this.ClipListDG.CellPainting += this.ClipListDGCellPainting;
            this.ClipListDG.CellDoubleClick += this.ClipListDGCellDoubleClick;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Column1";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Width = 95;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Column2";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.Column2.Width = 445;
            // 
            // SetupButton
            // 
            this.SetupButton.Font = new Font("Segoe UI", 9.75F);
            this.SetupButton.ForeColor = Color.Black;
            this.SetupButton.Location = new Point(580, 472);
            this.SetupButton.Name = "SetupButton";
            this.SetupButton.Size = new Size(110, 40);
            this.SetupButton.TabStop = false;
            this.SetupButton.Text = "Setup";
            this.SetupButton.Click += this.SetupClick;
            // 
            // ClipsButton
            // 
            this.ClipsButton.Font = new Font("Segoe UI", 9.75F);
            this.ClipsButton.ForeColor = Color.Black;
            this.ClipsButton.Location = new Point(580, 518);
            this.ClipsButton.Name = "ClipsButton";
            this.ClipsButton.Size = new Size(110, 40);
            this.ClipsButton.TabStop = false;
            this.ClipsButton.Text = "Clips";
            this.ClipsButton.Click += this.ClipsClick;
            // 
            // FieldLabel1..3 and FieldUpDown1..3: the clip-name template counters
            // 
            Label[] fieldLabels = { this.FieldLabel1, this.FieldLabel2, this.FieldLabel3 };
            NumericUpDown[] fieldUpDowns = { this.FieldUpDown1, this.FieldUpDown2, this.FieldUpDown3 };
            for (int i = 0; i < 3; i++)
            {
                fieldLabels[i].BackColor = Color.Transparent;
                fieldLabels[i].Font = new Font("Segoe UI", 9.75F);
                fieldLabels[i].ForeColor = Color.White;
                fieldLabels[i].Location = new Point(580, 572 + i * 58);
                fieldLabels[i].Name = "FieldLabel" + (i + 1).ToString();
                fieldLabels[i].Size = new Size(110, 20);
                fieldUpDowns[i].Font = new Font("Segoe UI", 9.75F);
                fieldUpDowns[i].Location = new Point(580, 594 + i * 58);
                // Large enough for any saved or remote value; Value throws outside the range.
                fieldUpDowns[i].Maximum = 9999;
                fieldUpDowns[i].Minimum = 0;
                fieldUpDowns[i].Name = "FieldUpDown" + (i + 1).ToString();
                fieldUpDowns[i].Size = new Size(110, 26);
                fieldUpDowns[i].TabStop = false;
                fieldUpDowns[i].Value = 1;
            }
            // 
            // PlayerTitle
            // 
            this.PlayerTitle.BackColor = Color.Transparent;
            this.PlayerTitle.Font = new Font("Segoe UI", 9.75F);
            this.PlayerTitle.ForeColor = Color.White;
            this.PlayerTitle.Location = new Point(702, 442);
            this.PlayerTitle.Name = "PlayerTitle";
            this.PlayerTitle.Size = new Size(690, 24);
            this.PlayerTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // PlayerPanel
            // 
            this.PlayerPanel.BackColor = Color.Black;
            this.PlayerPanel.BorderStyle = BorderStyle.FixedSingle;
            this.PlayerPanel.Location = new Point(702, 472);
            this.PlayerPanel.Name = "PlayerPanel";
            this.PlayerPanel.Size = new Size(496, 279);
            // 
            // LScrubBar
            // 
            this.LScrubBar.BackColor = Color.Black;
            this.LScrubBar.BorderStyle = BorderStyle.FixedSingle;
            this.LScrubBar.Enabled = false;
            this.LScrubBar.Location = new Point(702, 760);
            this.LScrubBar.Name = "LScrubBar";
            this.LScrubBar.Size = new Size(496, 20);
            this.LScrubBar.Text = "000";
            this.LScrubBar.Paint += this.LScrubBarPaint;
            this.LScrubBar.TextChanged += this.LScrubBarTextChanged;
            // 
            // CurrentTcLabel, CurrentTc, ClipDurLabel, ClipDur
            // 
            Label[] captions = { this.CurrentTcLabel, this.ClipDurLabel };
            Label[] tcs = { this.CurrentTc, this.ClipDur };
            string[] names = { "CurrentTc", "ClipDur" };
            string[] texts = { "Timecode", "Duration" };
            for (int i = 0; i < 2; i++)
            {
                captions[i].BackColor = Color.Transparent;
                captions[i].Font = new Font("Segoe UI", 9.75F);
                captions[i].ForeColor = Color.White;
                captions[i].Location = new Point(1210, 472 + i * 60);
                captions[i].Name = names[i] + "Label";
                captions[i].Size = new Size(180, 20);
                captions[i].Text = texts[i];
                tcs[i].BackColor = Color.Black;
                tcs[i].BorderStyle = BorderStyle.Fixed3D;
                tcs[i].Font = new Font("Microsoft Sans Serif", 12F);
                tcs[i].ForeColor = Color.FromArgb(34, 175, 238);
                tcs[i].Location = new Point(1210, 494 + i * 60);
                tcs[i].Name = names[i];
                tcs[i].Size = new Size(180, 28);
                tcs[i].Text = "00:00:00:00";
                tcs[i].TextAlign = ContentAlignment.MiddleCenter;
            }
            // 
            // SubClipGroup: Play, Stop and Eject, shown once a clip is loaded
            // 
            Button[] playerButtons = { this.Play, this.Stop, this.Eject };
            string[] playerTexts = { "Play", "Stop", "Eject" };
            EventHandler[] playerClicks = { this.PlayClick, this.StopClick, this.EjectClick };
            for (int i = 0; i < 3; i++)
            {
                playerButtons[i].Font = new Font("Segoe UI", 9.75F);
                playerButtons[i].ForeColor = Color.Black;
                playerButtons[i].Location = new Point(6 + i * 58, 24);
                playerButtons[i].Name = playerTexts[i];
                playerButtons[i].Size = new Size(54, 40);
                playerButtons[i].TabStop = false;
                playerButtons[i].Text = playerTexts[i];
                playerButtons[i].Click += playerClicks[i];
                this.SubClipGroup.Controls.Add(playerButtons[i]);
            }
            this.SubClipGroup.BackColor = Color.Transparent;
            this.SubClipGroup.Font = new Font("Segoe UI", 9.75F);
            this.SubClipGroup.ForeColor = Color.White;
            this.SubClipGroup.Location = new Point(1210, 600);
            this.SubClipGroup.Name = "SubClipGroup";
            this.SubClipGroup.Size = new Size(180, 74);
            this.SubClipGroup.Text = "Player";
            this.SubClipGroup.Visible = false;
            // The owner-drawn look of the other forms' buttons.
            foreach (Button b in new Button[] { this.SetupButton, this.ClipsButton, this.Play, this.Stop, this.Eject })
            {
                b.UseVisualStyleBackColor = true;
                b.Paint += Misc.ButtonPaint;
                b.MouseDown += Misc.ButtonMouseDown;
                b.MouseEnter += Misc.ButtonMouseEnter;
                b.MouseLeave += Misc.ButtonMouseLeave;
                b.MouseUp += Misc.ButtonMouseUp;
            }
            // 
            // Timers
            // 
            this.GetNewClipsTimer.Interval = 1000;
            this.GetNewClipsTimer.Tick += this.GetNewClipsTimerTick;
            this.RestartChan1.Interval = 100;
            this.RestartChan1.Tick += this.RestartChan1Tick;
            this.RestartChan2.Interval = 100;
            this.RestartChan2.Tick += this.RestartChan2Tick;
            // 
            // MainForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(48, 48, 48);
            this.ClientSize = new Size(1400, 820);
            this.Controls.Add(this.ClipListLabel);
            this.Controls.Add(this.ClipListSort);
            this.Controls.Add(this.ClipListDG);
            this.Controls.Add(this.SetupButton);
            this.Controls.Add(this.ClipsButton);
            for (int i = 0; i < 3; i++)
            {
                this.Controls.Add(fieldLabels[i]);
                this.Controls.Add(fieldUpDowns[i]);
            }
            this.Controls.Add(this.PlayerTitle);
            this.Controls.Add(this.PlayerPanel);
            this.Controls.Add(this.LScrubBar);
            this.Controls.Add(this.CurrentTcLabel);
            this.Controls.Add(this.CurrentTc);
            this.Controls.Add(this.ClipDurLabel);
            this.Controls.Add(this.ClipDur);
            this.Controls.Add(this.SubClipGroup);
            this.Font = new Font("Segoe UI", 9.75F);
            this.ForeColor = Color.White;
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = Misc.gProgramName;
            this.Load += this.MainFormLoad;
            this.Shown += this.MainFormShown;
            this.Resize += this.MainFormResize;
            this.Paint += this.MainFormPaint;
            this.FormClosing += this.MainFormClosing;
            ((ISupportInitialize)this.ClipListDG).EndInit();
            ((ISupportInitialize)this.FieldUpDown1).EndInit();
            ((ISupportInitialize)this.FieldUpDown2).EndInit();
            ((ISupportInitialize)this.FieldUpDown3).EndInit();
            this.SubClipGroup.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Designer
    }
}
