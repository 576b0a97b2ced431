/*
 * A modal settings dialog that edits the program's shared static settings in Misc. When it is
 * shown, SetupShown copies those globals into the controls, adjusts the layout, and locks any
 * controls whose channel is recording. OkClick validates the paths and channel names, then writes
 * every control back into Misc before closing. Some handlers write to Misc as soon as a control
 * changes so the running recorders update live. That is why SetupShown snapshots watermark
 * opacity, size and file, and CancelClick restores them. The Starting flag stops the channel-type
 * handlers from opening the NDI source chooser while SetupShown is setting the combos itself.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DeckLinkAPI;
using Microsoft.VisualBasic;

namespace Screener
{
    public sealed class Setup : Form
    {
        /// <summary>
        /// Set to true only by CancelClick; OkClick never touches it, so it stays false when the
        /// dialog is closed through Ok.
        /// </summary>
        public bool BailOut;

        /// <summary>
        /// Created at the end of SetupShown, so the two channel-type MouseEnter handlers depend on
        /// the form having been shown first.
        /// </summary>
        private ToolTip ToolTip1;

        /// <summary>
        /// Set to true when any command-line argument equals "fullres", ignoring case; it decides
        /// whether the ResSel combo and its label are shown.
        /// </summary>
        private bool ShowFullRes = false;

        private string ProgramName = "";

        /// <summary>
        /// Snapshot of Misc.gWatermarkOpacity taken in SetupShown. Slot 0 is the file watermark and
        /// slots 1 and 2 are the two text watermarks. The scroll handlers write opacity live, so
        /// CancelClick needs these to undo them.
        /// </summary>
        private int[] OldWmOpacity = new int[3];

        /// <summary>
        /// Snapshot of Misc.gWaterMarkSize, using the same three slots as OldWmOpacity, so
        /// CancelClick can undo live scale changes.
        /// </summary>
        private int[] OldWmSize = new int[3];

        /// <summary>
        /// Snapshot of Misc.gWaterMarkFile, because WaterMarkFilesClick writes the chosen file into
        /// Misc immediately rather than waiting for Ok.
        /// </summary>
        private string OldWmFile = "";

        /// <summary>
        /// Stays true until SetupShown finishes. While it is true, setting Rec1ChanType or
        /// Rec2ChanType in code does not open the NDI source chooser dialog.
        /// </summary>
        private bool Starting = true;

        private IContainer components = null;

        private Label label9;

        internal FolderBrowserDialog folderBrowserDialog1;

        private Label label4;

        private Button SetClipStoragePath;

        private TextBox ClipStoragePath;

        private GroupBox groupBox5;

        private TextBox WaterMark;

        private OpenFileDialog openFileDialog1;

        private Button WaterMarkFiles;

        private RadioButton Overlay;

        private RadioButton Selfkey;

        private CheckBox UseWaterMarkFile;

        private ComboBox Rec2ChanType;

        private ComboBox Rec1ChanType;

        private Label label11;

        private CheckBox ShowNetworkDrives;

        private CheckBox RecCheck2;

        private CheckBox RecCheck1;

        private Label label3;

        private Button Cancel;

        private Button Ok;

        private CheckBox ShowFrames2;

        private CheckBox ShowFrames1;

        private ComboBox TcPos2;

        private ComboBox TcPos1;

        private ComboBox TcBurnIn2;

        private ComboBox TcBurnIn1;

        private Label label12;

        private Label label6;

        private GroupBox TimeCodeGroup;

        private RadioButton TimeOfDay;

        private RadioButton LTC;

        private TrackBar WMOpacity;

        private Label label2;

        private TrackBar WMScale;

        /// <summary>
        /// The designer items are replaced in SetupShown by either four quality levels or four bit
        /// rates, depending on which encoder is in use.
        /// </summary>
        private ComboBox CompressionQuality;

        private TextBox WaterMarkText1;

        private CheckBox UseWaterMarkText1;

        private ComboBox TextPos1;

        private ComboBox TextPos2;

        private CheckBox UseWaterMarkText2;

        private TextBox WaterMarkText2;

        private Label label17;

        private GroupBox WaterMarkGroup;

        private TrackBar Text2Opacity;

        private TrackBar Text1Opacity;

        private TrackBar Text2Scale;

        private TrackBar Text1Scale;

        private Label PlayResolutionLabel;

        /// <summary>
        /// Its SelectedIndex is stored directly as Misc.gPlayerResolution, so the item order
        /// matters.
        /// </summary>
        private ComboBox PlayerResolution;

        private CheckBox FieldOnOff1;

        private TextBox FieldText1;

        private TextBox FieldText2;

        private CheckBox FieldOnOff2;

        private TextBox FieldText3;

        private CheckBox FieldOnOff3;

        private Button DefaultClipNaming;

        private CheckBox TemplateNaming;

        private TextBox ChanName2;

        private TextBox ChanName1;

        /// <summary>
        /// The item order must match the indexes returned by SetBmdResolutionCombo, and the item
        /// text must match the strings tested in SetBmdResolution.
        /// </summary>
        private ComboBox BMDDisplayMode1;

        private ComboBox BMDDisplayMode2;

        /// <summary>
        /// Index 1, "Native Resolution", is written back as Misc.gFullRes = true; index 0 means
        /// false.
        /// </summary>
        private ComboBox ResSel;

        private Label RecResolutionLabel;

        private CheckBox ShowLtc;

        private Button SetLTCInput;

        private CheckBox ChanNameFirst;

        private CheckBox AppendDateTime;

        private Label label1;

        private Label NDIRes1;

        private Label NDIRes2;

        /// <summary>
        /// Index 3, "Fill Frame", forces the Self Key radio button through
        /// OverlayPos_SelectedIndexChanged.
        /// </summary>
        private ComboBox OverlayPos;

        private GroupBox TemplateGroupBox;

        /// <summary>
        /// Keeps the program name passed in, then builds the controls. Nothing is read from Misc
        /// until the Shown event fires.
        /// </summary>
        public Setup(string PName)
        {
            this.ProgramName = PName;
            this.InitializeComponent();
        }

        private void SetupLoad(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs once when the form first appears and fills every control from the Misc globals.
        /// Programmatic changes here fire CheckedChanged and SelectedIndexChanged handlers, which
        /// is why Starting is cleared only at the end. Controls are given defaults first and then
        /// overwritten with the saved values further down.
        /// </summary>
        private void SetupShown(object sender, EventArgs e)
        {
            // A nonzero ArduinoComm hides the LTC Input button altogether, while an open serial
            // port only disables it further down.
            if (Misc.ArduinoComm != 0)
            {
                this.SetLTCInput.Visible = false;
            }
            this.RecResolutionLabel.Visible = false;
            string[] commandLineArgs = Environment.GetCommandLineArgs();
            if (commandLineArgs != null)
            {
                foreach (string arg in commandLineArgs)
                {
                    if (Strings.LCase(arg) == "fullres")
                    {
                        this.ShowFullRes = true;
                    }
                }
            }
            // For an NDI channel, the label shows the live source size and frame rate, or stays
            // blank when there is no source name or the rate is zero. The rate text is cut to 6
            // characters if it starts with "23", otherwise to 5. For example, 23.976023 becomes
            // "23.976" and 59.940059 becomes "59.94".
            if (Misc.ChanType[0] == (int)Misc.ChanTypes.NDI)
            {
                this.NDIRes1.Text = "";
                if (!string.IsNullOrEmpty(Misc.gNDISourceName[0]) && (int)Misc.gChanRealFps[0] != 0)
                {
                    string fpsText = Strings.Left(Misc.gChanRealFps[0].ToString(), 6);
                    if (Strings.Left(fpsText, 2) != "23")
                    {
                        fpsText = Strings.Left(fpsText, 5);
                    }
                    this.NDIRes1.Text = Misc.gRecWidth[0].ToString() + "x" + Misc.gRecHeight[0].ToString() + " " + fpsText;
                }
            }
            if (Misc.ChanType[1] == (int)Misc.ChanTypes.NDI)
            {
                this.NDIRes2.Text = "";
                if (!string.IsNullOrEmpty(Misc.gNDISourceName[1]) && (int)Misc.gChanRealFps[1] != 0)
                {
                    string fpsText = Strings.Left(Misc.gChanRealFps[1].ToString(), 6);
                    if (Strings.Left(fpsText, 2) != "23")
                    {
                        fpsText = Strings.Left(fpsText, 5);
                    }
                    this.NDIRes2.Text = Misc.gRecWidth[1].ToString() + "x" + Misc.gRecHeight[1].ToString() + " " + fpsText;
                }
            }
            // These are placeholder selections. The saved per-channel values are applied after the
            // rest of the layout work.
            this.TcBurnIn1.SelectedIndex = 0;
            this.TcBurnIn2.SelectedIndex = 0;
            this.TcPos1.SelectedIndex = 0;
            this.TcPos2.SelectedIndex = 0;
            this.TextPos1.SelectedIndex = 2;
            this.TextPos2.SelectedIndex = 2;
            this.OverlayPos.SelectedIndex = 0;
            // Demo mode always clears full resolution, whichever way ResSel ends up.
            if (Misc.DemoMode)
            {
                Misc.gFullRes = false;
            }
            this.ResSel.Visible = this.ShowFullRes;
            if (this.ResSel.Visible)
            {
                this.ShowNetworkDrives.Left = this.ShowNetworkDrives.Left - 70;
                // Places the network-drives checkbox just right of the timecode group, with ResSel
                // next to it on the same row as the player-resolution combo.
                this.ShowNetworkDrives.Left = this.TimeCodeGroup.Right + 6;
                this.ResSel.Left = this.ShowNetworkDrives.Right;
                this.ResSel.Top = this.PlayerResolution.Top;
                this.RecResolutionLabel.Left = this.ResSel.Left;
                this.RecResolutionLabel.Visible = true;
                if (Misc.gFullRes)
                {
                    this.ResSel.SelectedIndex = 1;
                }
            }
            else
            {
                // With ResSel hidden, full resolution is switched off, and the neighbouring
                // controls are shifted to close the gap left by the hidden combo.
                Misc.gFullRes = false;
                this.RecResolutionLabel.Visible = false;
                this.ShowNetworkDrives.Left = this.ShowNetworkDrives.Left + 40;
                this.PlayerResolution.Left = this.PlayerResolution.Left - 30;
                this.PlayResolutionLabel.Left = this.PlayResolutionLabel.Left - 30;
                this.TimeCodeGroup.Left = this.TimeCodeGroup.Left + 20;
                this.ResSel.SelectedIndex = 0;
            }
            if (Misc.DemoMode)
            {
                this.ResSel.Enabled = false;
            }
            // An open serial port handle disables the LTC Input button instead of hiding it.
            if (ArdSync.hComPort != 0L)
            {
                this.SetLTCInput.Enabled = false;
            }
            // Converts the stored DeckLink mode of each channel back to a combo index.
            this.BMDDisplayMode1.SelectedIndex = this.SetBmdResolutionCombo(0);
            this.BMDDisplayMode2.SelectedIndex = this.SetBmdResolutionCombo(1);
            // The stored value must be 0 to 3; any other value makes the ComboBox throw
            // ArgumentOutOfRangeException.
            this.PlayerResolution.SelectedIndex = Misc.gPlayerResolution;
            if (Misc.gChanEnabled[0])
            {
                this.RecCheck1.Checked = true;
            }
            if (Misc.gChanEnabled[1])
            {
                this.RecCheck2.Checked = true;
            }
            // This is a provisional selection that SetupShown later overwrites from Misc.ChanType.
            this.Rec1ChanType.SelectedIndex = 0;
            if (Misc.gRecWidth[0] == 1920)
            {
                this.Rec1ChanType.SelectedIndex = 1;
            }
            if (Misc.gRecording[0])
            {
                this.Rec1ChanType.Enabled = false;
            }
            this.Rec2ChanType.SelectedIndex = 0;
            if (Misc.gRecWidth[1] == 1920)
            {
                this.Rec2ChanType.SelectedIndex = 1;
            }
            if (Misc.gRecording[1])
            {
                this.Rec2ChanType.Enabled = false;
            }
            // While a channel is recording, its per-channel controls are locked. ResSel, WMScale
            // and WaterMarkFiles are shared by both channels, so either channel recording locks
            // them.
            if (Misc.gRecording[0])
            {
                this.Rec1ChanType.Enabled = false;
                this.RecCheck1.Enabled = false;
                this.BMDDisplayMode1.Enabled = false;
                this.ChanName1.Enabled = false;
                this.UseWaterMarkText1.Enabled = false;
                this.WaterMarkText1.Enabled = false;
                this.TextPos1.Enabled = false;
                this.Text1Scale.Enabled = false;
                this.ResSel.Enabled = false;
                this.WMScale.Enabled = false;
                this.WaterMarkFiles.Enabled = false;
                this.TcBurnIn1.Enabled = false;
            }
            if (Misc.gRecording[1])
            {
                this.Rec2ChanType.Enabled = false;
                this.RecCheck2.Enabled = false;
                this.BMDDisplayMode2.Enabled = false;
                this.ChanName2.Enabled = false;
                this.UseWaterMarkText2.Enabled = false;
                this.WaterMarkText2.Enabled = false;
                this.TextPos2.Enabled = false;
                this.Text2Scale.Enabled = false;
                this.ResSel.Enabled = false;
                this.WMScale.Enabled = false;
                this.WaterMarkFiles.Enabled = false;
                this.TcBurnIn2.Enabled = false;
            }
            // A channel with an empty name cannot be enabled for recording.
            if (string.IsNullOrEmpty(Misc.gChanName[0]))
            {
                this.RecCheck1.Checked = false;
                this.RecCheck1.Enabled = false;
            }
            if (string.IsNullOrEmpty(Misc.gChanName[1]))
            {
                this.RecCheck2.Checked = false;
                this.RecCheck2.Enabled = false;
            }
            // The encoder decides what the combo means. If the Intel encoder or OpenH264 is in
            // use, it lists bit rates; otherwise it lists x264 quality levels. OkClick uses the
            // same test, so a setting saved under one encoder is read back with the matching
            // meaning.
            this.CompressionQuality.Items.Clear();
            bool bitRateEncoder = Misc.IntelEncoder;
            if (Misc.UseOpenH264)
            {
                bitRateEncoder = true;
            }
            // Maps x264Quality to an index: 35 gives Medium, 33 High and 32 Very High. Any other
            // value, including the 37 that OkClick stores for Low, falls back to index 0.
            if (!bitRateEncoder)
            {
                this.CompressionQuality.Items.Add("Low");
                this.CompressionQuality.Items.Add("Medium");
                this.CompressionQuality.Items.Add("High");
                this.CompressionQuality.Items.Add("Very High");
                this.CompressionQuality.SelectedIndex = 0;
                if (Misc.x264Quality == 35)
                {
                    this.CompressionQuality.SelectedIndex = 1;
                }
                if (Misc.x264Quality == 33)
                {
                    this.CompressionQuality.SelectedIndex = 2;
                }
                if (Misc.x264Quality == 32)
                {
                    this.CompressionQuality.SelectedIndex = 3;
                }
            }
            else
            {
                // OkClick reads the first character of the selected text as the bit rate, so each
                // label must start with a single digit. A stored IntelBitRate other than 4, 5 or 6
                // shows as 3 Mbit/s.
                this.CompressionQuality.Items.Add("3 Mbit/s");
                this.CompressionQuality.Items.Add("4 Mbit/s");
                this.CompressionQuality.Items.Add("5 Mbit/s");
                this.CompressionQuality.Items.Add("6 Mbit/s");
                this.CompressionQuality.SelectedIndex = 0;
                if (Misc.IntelBitRate == 4)
                {
                    this.CompressionQuality.SelectedIndex = 1;
                }
                if (Misc.IntelBitRate == 5)
                {
                    this.CompressionQuality.SelectedIndex = 2;
                }
                if (Misc.IntelBitRate == 6)
                {
                    this.CompressionQuality.SelectedIndex = 3;
                }
            }
            this.LTC.Checked = Misc.gLtcAud;
            this.ShowLtc.Checked = Misc.LtcReaderVisible;
            this.ShowLtc.Enabled = true;

            // TrackBar.Value throws ArgumentOutOfRangeException outside the designer ranges: 30 to
            // 100 for scale and 5 to 100 for opacity. The stored globals must stay within those
            // ranges.
            this.WMScale.Value = Misc.gWaterMarkSize[0];
            this.WMOpacity.Value = Misc.gWatermarkOpacity[0];
            this.Text1Scale.Value = Misc.gWaterMarkSize[1];
            this.Text1Opacity.Value = Misc.gWatermarkOpacity[1];
            this.Text2Scale.Value = Misc.gWaterMarkSize[2];
            this.Text2Opacity.Value = Misc.gWatermarkOpacity[2];

            // Snapshot of all three watermark slots, which CancelClick restores.
            for (int i = 0; i < 3; i++)
            {
                this.OldWmOpacity[i] = Misc.gWatermarkOpacity[i];
                this.OldWmSize[i] = Misc.gWaterMarkSize[i];
            }
            this.ShowNetworkDrives.Checked = Misc.gShowNetDrives;

            // Reapplies gFullRes to ResSel and relocks the combo if either channel is recording.
            // ResSel is shared by both channels.
            this.ResSel.SelectedIndex = 0;
            if (Misc.gFullRes)
            {
                this.ResSel.SelectedIndex = 1;
            }
            if (Misc.gRecording[0])
            {
                this.ResSel.Enabled = false;
            }
            if (Misc.gRecording[1])
            {
                this.ResSel.Enabled = false;
            }

            this.ClipStoragePath.Text = Misc.gStorageRoot;
            this.WaterMark.Text = Misc.gWaterMarkFile;
            // This snapshot has to be taken before the dialog opens, because the browse button
            // overwrites Misc.gWaterMarkFile directly.
            this.OldWmFile = Misc.gWaterMarkFile;
            this.UseWaterMarkFile.Checked = Misc.gUseWaterMark[0];
            this.OverlayPos.SelectedIndex = Misc.gWaterMarkPosition;

            this.WaterMarkText1.Text = Misc.gWaterMarkText[0];
            this.UseWaterMarkText1.Checked = Misc.gUseWaterMark[1];
            this.TextPos1.SelectedIndex = Misc.gWaterMarkTextPos[0];
            this.WaterMarkText2.Text = Misc.gWaterMarkText[1];
            this.UseWaterMarkText2.Checked = Misc.gUseWaterMark[2];
            this.TextPos2.SelectedIndex = Misc.gWaterMarkTextPos[1];

            this.ClipStoragePath.Text = Misc.gStorageRoot;

            // Both radio buttons are in the same group, so checking Overlay when gKeyType is 1
            // unchecks Selfkey. Any other gKeyType leaves Self Key selected.
            this.Selfkey.Checked = true;
            if (Misc.gKeyType == 1)
            {
                this.Overlay.Checked = true;
            }

            this.TcBurnIn1.SelectedIndex = Misc.gTcBurnIn[0];
            this.TcBurnIn2.SelectedIndex = Misc.gTcBurnIn[1];
            this.TcPos1.SelectedIndex = Misc.gTcBurnInPos[0];
            this.TcPos2.SelectedIndex = Misc.gTcBurnInPos[1];

            this.ShowFrames1.Checked = Misc.gShowFrames[0];
            this.ShowFrames2.Checked = Misc.gShowFrames[1];

            // If this changes the checkbox, TemplateNamingCheckedChanged runs and sets all three
            // field checkboxes. The lines that follow then overwrite them with the saved values,
            // so they must stay after this one.
            this.TemplateNaming.Checked = Misc.gTemplateNaming;
            this.FieldOnOff1.Checked = Misc.gFieldOnOff[0];
            this.FieldOnOff2.Checked = Misc.gFieldOnOff[1];
            this.FieldOnOff3.Checked = Misc.gFieldOnOff[2];
            this.FieldText1.Text = Misc.gFieldText[0];
            this.FieldText2.Text = Misc.gFieldText[1];
            this.FieldText3.Text = Misc.gFieldText[2];

            this.ChanName1.Text = Misc.gChanName[0];
            this.ChanName2.Text = Misc.gChanName[1];
            this.ChanNameFirst.Checked = Misc.ChanNameInFront;
            this.AppendDateTime.Checked = Misc.DateTimeInClipName;

            // The saved type index selects the combo item. The resulting SelectedIndexChanged sets
            // the BMD combo's visibility, but Starting is still true, so no NDI chooser opens.
            this.Rec1ChanType.SelectedIndex = Misc.ChanType[0];
            this.Rec2ChanType.SelectedIndex = Misc.ChanType[1];
            // Any non-DeckLink type (index above 0) disables that channel's display-mode combo.
            if (Misc.ChanType[0] > 0)
            {
                this.BMDDisplayMode1.Enabled = false;
            }
            if (Misc.ChanType[1] > 0)
            {
                this.BMDDisplayMode2.Enabled = false;
            }
            // Clearing Starting last ensures every programmatic change above ran with the chooser
            // suppressed. From here on, a user change of channel type can open the NDI dialog.
            Misc.gHoldThreads = false;
            this.Starting = false;
            this.ToolTip1 = new ToolTip();
            this.ToolTip1.IsBalloon = true;
            this.ToolTip1.SetToolTip(this.Rec1ChanType, "");
            this.ToolTip1.SetToolTip(this.Rec2ChanType, "");
        }

        /// <summary>
        /// Converts the display-mode combo text of a channel into a DeckLink display mode stored in
        /// Misc.gBMDDisplayMode. It returns without changes for a negative channel, one above
        /// gMaxChans, or a non-DeckLink channel type. Text that matches none of the cases leaves
        /// the mode as it was. It also sets gRecWidth from the text, for example "1080p 25" gives
        /// 1920, but OkClick overwrites both widths right after calling it.
        /// </summary>
        private void SetBmdResolution(int chan, string res)
        {
            if (chan < 0)
            {
                return;
            }
            if (chan > Misc.gMaxChans)
            {
                return;
            }
            if (Misc.ChanType[chan] > 0)
            {
                return;
            }
            if (res == "1080i 59.94")
            {
                Misc.gBMDDisplayMode[chan] = _BMDDisplayMode.bmdModeHD1080i5994;
            }
            if (res == "720p 59.94")
            {
                Misc.gBMDDisplayMode[chan] = _BMDDisplayMode.bmdModeHD720p5994;
            }
            if (res == "1080i 50")
            {
                Misc.gBMDDisplayMode[chan] = _BMDDisplayMode.bmdModeHD1080i50;
            }
            if (res == "720p 50")
            {
                Misc.gBMDDisplayMode[chan] = _BMDDisplayMode.bmdModeHD720p50;
            }
            if (res == "1080p 29.97")
            {
                Misc.gBMDDisplayMode[chan] = _BMDDisplayMode.bmdModeHD1080p2997;
            }
            if (res == "1080p 25")
            {
                Misc.gBMDDisplayMode[chan] = _BMDDisplayMode.bmdModeHD1080p25;
            }
            if (res == "1080p 23.98")
            {
                Misc.gBMDDisplayMode[chan] = _BMDDisplayMode.bmdModeHD1080p2398;
            }
            if (res == "1080p 59.94")
            {
                Misc.gBMDDisplayMode[chan] = _BMDDisplayMode.bmdModeHD1080p5994;
            }
            if (res == "1080p 50")
            {
                Misc.gBMDDisplayMode[chan] = _BMDDisplayMode.bmdModeHD1080p50;
            }
            if (res.Contains("1080"))
            {
                Misc.gRecWidth[chan] = 1920;
            }
            if (res.Contains("720"))
            {
                Misc.gRecWidth[chan] = 720;
            }
        }

        /// <summary>
        /// This is the inverse of SetBmdResolution. The returned index follows the item order of
        /// the BMDDisplayMode combos; for example, bmdModeHD1080p25 gives 5, the "1080p 25" item.
        /// An out-of-range channel or an unlisted mode gives 0.
        /// </summary>
        private int SetBmdResolutionCombo(int chan)
        {
            if (chan < 0)
            {
                return 0;
            }
            if (chan > Misc.gMaxChans)
            {
                return 0;
            }
            switch (Misc.gBMDDisplayMode[chan])
            {
                case _BMDDisplayMode.bmdModeHD1080i5994:
                    return 0;
                case _BMDDisplayMode.bmdModeHD720p5994:
                    return 1;
                case _BMDDisplayMode.bmdModeHD1080i50:
                    return 2;
                case _BMDDisplayMode.bmdModeHD720p50:
                    return 3;
                case _BMDDisplayMode.bmdModeHD1080p2997:
                    return 4;
                case _BMDDisplayMode.bmdModeHD1080p25:
                    return 5;
                case _BMDDisplayMode.bmdModeHD1080p2398:
                    return 6;
                case _BMDDisplayMode.bmdModeHD1080p5994:
                    return 7;
                case _BMDDisplayMode.bmdModeHD1080p50:
                    return 8;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Validates the watermark file, storage path, drive type and channel names in that order.
        /// Any failure shows a message and returns with the dialog still open and no setting
        /// written, apart from gHoldThreads, which is set first. Only after every check passes does
        /// it copy every control into Misc and close.
        /// </summary>
        private void OkClick(object sender, EventArgs e)
        {
            Misc.gHoldThreads = true;
            string waterMarkFile = this.WaterMark.Text;
            string storagePath = this.ClipStoragePath.Text;
            if (!string.IsNullOrEmpty(waterMarkFile))
            {
                // A bare file name such as "logo.jpg" has an empty directory part, which
                // Directory.Exists rejects, so the watermark must be given with a folder.
                if (!Directory.Exists(Path.GetDirectoryName(waterMarkFile)))
                {
                    MessageBox.Show("Watermark Path is invalid!", Misc.gProgramName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (!File.Exists(waterMarkFile))
                {
                    MessageBox.Show("Watermark file not found!", Misc.gProgramName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }
            if (!string.IsNullOrEmpty(storagePath))
            {
                // Tries to create a missing storage folder and ignores any error; the existence
                // check that follows is what decides.
                try
                {
                    Directory.CreateDirectory(storagePath);
                }
                catch
                {
                }

                if (!Directory.Exists(storagePath))
                {
                    MessageBox.Show("Storage Path is invalid!", Misc.gProgramName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }
            // Compares the first three characters of the path with each drive root. For example,
            // "E:\Clips" matches "E:\", and the path is refused if that drive is removable or
            // labelled READY BOOST. A UNC path matches no drive root, so it skips these two
            // checks.
            foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
            {
                if (!string.IsNullOrEmpty(storagePath) && Strings.Mid(storagePath, 1, 3) == Strings.Mid(driveInfo.Name, 1, 3))
                {
                    if (driveInfo.DriveType == DriveType.Removable)
                    {
                        MessageBox.Show("Storage Path cannot be Removable Drive!", Misc.gProgramName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (driveInfo.VolumeLabel == "READY BOOST")
                    {
                        MessageBox.Show("Storage Path cannot be Ready Boost Drive!", Misc.gProgramName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                }
            }
            // Names are compared ignoring case, so "Rec 1" and "rec 1" are rejected. An empty name
            // is never compared. Checked before any global is written, so a refused Ok changes
            // nothing.
            if (this.ChanName1.Text.Length > 0 && this.ChanName2.Text.Length > 0 && Strings.LCase(this.ChanName1.Text) == Strings.LCase(this.ChanName2.Text)) { 
                MessageBox.Show("Channels Must Have Unique Names!", Misc.gProgramName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Done before the width and height assignments below, which replace the widths
            // SetBmdResolution sets.
            this.SetBmdResolution(0, this.BMDDisplayMode1.Text);
            this.SetBmdResolution(1, this.BMDDisplayMode2.Text);
            Misc.gPlayerResolution = this.PlayerResolution.SelectedIndex;
            bool bitRateEncoder = Misc.IntelEncoder;
            if (Misc.UseOpenH264)
            {
                bitRateEncoder = true;
            }
            // The encoder test and the index-to-value mapping here must mirror the ones in
            // SetupShown. Index 1 keeps the default 35.
            if (!bitRateEncoder)
            {
                Misc.x264Quality = 35;
                if (this.CompressionQuality.SelectedIndex == 0)
                {
                    Misc.x264Quality = 37;
                }
                if (this.CompressionQuality.SelectedIndex == 2)
                {
                    Misc.x264Quality = 33;
                }
                if (this.CompressionQuality.SelectedIndex == 3)
                {
                    Misc.x264Quality = 32;
                }
            }
            else
            {
                // Takes the leading digit of the selected label, so "5 Mbit/s" stores 5.
                Misc.IntelBitRate = Convert.ToInt32(Strings.Mid(this.CompressionQuality.Text, 1, 1));
            }

            // Index 1 of a channel-type combo gives 1920x1080; any other selection gives 1280x720.
            Misc.gRecWidth[0] = 1280;
            Misc.gRecHeight[0] = 720;
            if (this.Rec1ChanType.SelectedIndex == 1)
            {
                Misc.gRecWidth[0] = 1920;
                Misc.gRecHeight[0] = 1080;
            }
            Misc.gRecWidth[1] = 1280;
            Misc.gRecHeight[1] = 720;
            if (this.Rec2ChanType.SelectedIndex == 1)
            {
                Misc.gRecWidth[1] = 1920;
                Misc.gRecHeight[1] = 1080;
            }

            Misc.gWatermarkOpacity[0] = this.WMOpacity.Value;
            Misc.gWaterMarkSize[0] = this.WMScale.Value;
            Misc.gWaterMarkSize[1] = this.Text1Scale.Value;
            Misc.gWatermarkOpacity[1] = this.Text1Opacity.Value;
            Misc.gWaterMarkSize[2] = this.Text2Scale.Value;
            Misc.gWatermarkOpacity[2] = this.Text2Opacity.Value;
            Misc.gWaterMarkPosition = this.OverlayPos.SelectedIndex;

            // The audio channel count is always reset to 2 on Ok; no control sets it.
            Misc.gAudChannels = 2;

            Misc.gChanEnabled[0] = this.RecCheck1.Checked;
            Misc.gChanEnabled[1] = this.RecCheck2.Checked;

            Misc.gShowNetDrives = this.ShowNetworkDrives.Checked;

            Misc.gFullRes = false;
            if (this.ResSel.SelectedIndex == 1)
            {
                Misc.gFullRes = true;
            }

            Misc.gUseWaterMark[0] = this.UseWaterMarkFile.Checked;
            Misc.gWaterMarkFile = this.WaterMark.Text;

            Misc.gUseWaterMark[1] = this.UseWaterMarkText1.Checked;
            Misc.gWaterMarkText[0] = this.WaterMarkText1.Text;
            Misc.gWaterMarkTextPos[0] = this.TextPos1.SelectedIndex;
            Misc.gUseWaterMark[2] = this.UseWaterMarkText2.Checked;
            Misc.gWaterMarkText[1] = this.WaterMarkText2.Text;
            Misc.gWaterMarkTextPos[1] = this.TextPos2.SelectedIndex;

            // FixStorageRoot runs on the raw text just assigned, so it has to come after that
            // assignment.
            Misc.gStorageRoot = this.ClipStoragePath.Text;
            Misc.FixStorageRoot();

            Misc.gKeyType = 0;
            if (this.Overlay.Checked)
            {
                Misc.gKeyType = 1;
            }

            Misc.gTcBurnIn[0] = this.TcBurnIn1.SelectedIndex;
            Misc.gTcBurnIn[1] = this.TcBurnIn2.SelectedIndex;
            Misc.gTcBurnInPos[0] = this.TcPos1.SelectedIndex;
            Misc.gTcBurnInPos[1] = this.TcPos2.SelectedIndex;
            Misc.gShowFrames[0] = this.ShowFrames1.Checked;
            Misc.gShowFrames[1] = this.ShowFrames2.Checked;

            Misc.gTemplateNaming = this.TemplateNaming.Checked;
            Misc.gFieldOnOff[0] = this.FieldOnOff1.Checked;
            Misc.gFieldOnOff[1] = this.FieldOnOff2.Checked;
            Misc.gFieldOnOff[2] = this.FieldOnOff3.Checked;

            Misc.gFieldText[0] = this.FieldText1.Text;
            Misc.gFieldText[1] = this.FieldText2.Text;
            Misc.gFieldText[2] = this.FieldText3.Text;

            Misc.gChanName[0] = this.ChanName1.Text;
            Misc.gChanName[1] = this.ChanName2.Text;

            Misc.gLtcAud = false;
            Misc.gLtcAud = this.LTC.Checked;
            Misc.LtcReaderVisible = this.ShowLtc.Checked;
            Misc.ChanNameInFront = this.ChanNameFirst.Checked;
            Misc.DateTimeInClipName = this.AppendDateTime.Checked;
            // The combo index is stored as the channel type; SetupShown and the NDI checks compare
            // it with Misc.ChanTypes.
            Misc.ChanType[0] = this.Rec1ChanType.SelectedIndex;
            Misc.ChanType[1] = this.Rec2ChanType.SelectedIndex;

            // Pauses a quarter second before closing; gHoldThreads has been true since the start
            // of this method.
            Thread.Sleep(250);
            Close();
        }

        /// <summary>
        /// Flags the cancel for the caller and restores the watermark opacity, size and file from
        /// the snapshots taken in SetupShown, undoing live edits made by the scroll and browse
        /// handlers. Other values edited in the controls were never copied into Misc, so they need
        /// no restoring.
        /// </summary>
        private void CancelClick(object sender, EventArgs e)
        {
            this.BailOut = true;
            Misc.gHoldThreads = true;
            for (int i= 0;i<3;i++)
            {
                Misc.gWatermarkOpacity[i] = this.OldWmOpacity[i];
                Misc.gWaterMarkSize[i] = this.OldWmSize[i];
            }

            Misc.gWaterMarkFile = this.OldWmFile;

            Close();
        }

        /// <summary>
        /// Returns true only for an in-range channel that has recording enabled, pumping pending
        /// window messages before it returns.
        /// </summary>
        private bool ConfigEncdr(int Chan)
        {
            if (Chan < 0)
            {
                return false;
            }
            if (Chan > Misc.gMaxChans)
            {
                return false;
            }
            if (!Misc.gChanEnabled[Chan])
            {
                return false;
            }
            Application.DoEvents();
            return true;
        }

        /// <summary>
        /// Stops at the first channel for which ConfigEncdr returns true.
        /// </summary>
        private void ConfigEncoderClick(object sender, EventArgs e)
        {
            for (int Chan = 0; Chan < Misc.gMaxChans; Chan++)
            {
                if (this.ConfigEncdr(Chan))
                {
                    break;
                }
            }
        }

        private void SetupKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Forces a repaint of the form when the option changes.
        /// </summary>
        private void MidnightCheckedChanged(object sender, EventArgs e)
        {
            base.Invalidate();
        }

        private void GradientCheckedChanged(object sender, EventArgs e)
        {
            base.Invalidate();
        }

        /// <summary>
        /// Lets the user pick a watermark image, listing .jpg files first. The starting folder is
        /// set to the current text box value. The choice goes into the text box and into Misc
        /// straight away; CancelClick puts the old file back from OldWmFile.
        /// </summary>
        private void WaterMarkFilesClick(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            this.openFileDialog1.FileName = "";
            this.openFileDialog1.Filter = "Jpg files (*.jpg)|*.jpg|All Files (*.*)|*.*";
            this.openFileDialog1.FilterIndex = 1;
            this.openFileDialog1.InitialDirectory = this.WaterMark.Text;
            DialogResult dialogResult = this.openFileDialog1.ShowDialog();
            Cursor.Current = Cursors.Default;
            if (dialogResult != DialogResult.OK)
            {
                return;
            }
            string fileName = this.openFileDialog1.FileName;
            if (fileName.Length > 1)
            {
                this.WaterMark.Text = fileName;
                Misc.gWaterMarkFile = fileName;
            }
        }

        /// <summary>
        /// All the form's buttons share these five handlers, which pass their events to Misc so the
        /// buttons get the program's own drawing and hover and press states.
        /// </summary>
        private void ButtonPaint(object sender, PaintEventArgs e)
        {
            Misc.ButtonPaint(sender, e);
        }

        private void ButtonMouseEnter(object sender, EventArgs e)
        {
            Misc.ButtonMouseEnter(sender, e);
        }

        private void ButtonMouseLeave(object sender, EventArgs e)
        {
            Misc.ButtonMouseLeave(sender, e);
        }

        private void ButtonMouseDown(object sender, MouseEventArgs e)
        {
            Misc.ButtonMouseDown(sender, e);
        }

        private void ButtonMouseUp(object sender, MouseEventArgs e)
        {
            Misc.ButtonMouseUp(sender, e);
        }

        private void LavSettingsClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs an external BrowseForFolder program and talks to it through two temp files in the
        /// working directory. The current path is written to filepath.tmp; the program is waited
        /// for; its answer is read from filepath1.tmp. The UI thread is blocked until the program
        /// exits. Both files are then deleted, ignoring errors, and an empty answer leaves the path
        /// unchanged.
        /// </summary>
        private void SetLormezaWatchFolderClick(object sender, EventArgs e)
        {
            Misc.WriteTextFile("filepath.tmp", this.ClipStoragePath.Text);
            Process process = new Process();
            process.StartInfo.FileName = "BrowseForFolder";
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            process.EnableRaisingEvents = true;
            process.StartInfo.CreateNoWindow = true;

            process.Start();
            process.WaitForExit();

            string selectedPath = Misc.ReadTextFile("filepath1.tmp");
            selectedPath = Strings.Trim(selectedPath);
            try
            {
                // Removes line breaks in case the helper wrote the path followed by CRLF.
                selectedPath = selectedPath.Replace("\r\n", "");
            }
            catch
            {
            }
            try
            {
                System.IO.File.Delete("filepath.tmp");
            }
            catch
            {
            }
            try
            {
                System.IO.File.Delete("filepath1.tmp");
            }
            catch
            {
            }

            // Brings the dialog back to the front after the helper's window has had focus.
            Misc.FormFocus(this);

            if (string.IsNullOrEmpty(selectedPath))
            {
                return;
            }
            this.ClipStoragePath.Text = selectedPath;
        }

        /// <summary>
        /// The opacity trackbars write their values to Misc while the user drags them; CancelClick
        /// restores them from OldWmOpacity.
        /// </summary>
        private void WMOpacityScroll(object sender, EventArgs e)
        {
            Misc.gWatermarkOpacity[0] = this.WMOpacity.Value;
        }

        private void Text1OpacityScroll(object sender, EventArgs e)
        {
            Misc.gWatermarkOpacity[1] = this.Text1Opacity.Value;
        }

        private void Text2OpacityScroll(object sender, EventArgs e)
        {
            Misc.gWatermarkOpacity[2] = this.Text2Opacity.Value;
        }

        /// <summary>
        /// Scale is written while dragging here, and again on mouse-up in WMScaleMouseUp, which
        /// also updates the recorders.
        /// </summary>
        private void WMScaleScroll(object sender, EventArgs e)
        {
            Misc.gWaterMarkSize[0] = this.WMScale.Value;
        }

        /// <summary>
        /// When the slider is released, it rebuilds the overlay on recorder 0 with the new size.
        /// This happens only when text watermark 1 is enabled, has text, and that recorder exists.
        /// It also turns on gUseWaterMark[1] before Ok.
        /// </summary>
        private void Text1ScaleMouseUp(object sender, MouseEventArgs e)
        {
            if (!this.UseWaterMarkText1.Checked)
            {
                return;
            }
            if (string.IsNullOrEmpty(this.WaterMarkText1.Text))
            {
                return;
            }
            if (Misc.gParent.Rec[0] == null)
            {
                return;
            }
            Misc.gUseWaterMark[1] = true;
            Misc.gWaterMarkSize[1] = this.Text1Scale.Value;
            Misc.gParent.Rec[0].SetLogo(false);
        }

        /// <summary>
        /// The same as Text1ScaleMouseUp, but for text watermark 2, slot 2 and recorder 1.
        /// </summary>
        private void Text2ScaleMouseUp(object sender, MouseEventArgs e)
        {
            if (!this.UseWaterMarkText2.Checked)
            {
                return;
            }
            if (string.IsNullOrEmpty(this.WaterMarkText2.Text))
            {
                return;
            }
            if (Misc.gParent.Rec[1] == null)
            {
                return;
            }
            Misc.gUseWaterMark[2] = true;
            Misc.gWaterMarkSize[2] = this.Text2Scale.Value;
            Misc.gParent.Rec[1].SetLogo(false);
        }

        /// <summary>
        /// Applies the file watermark scale to each existing recorder, skipping a recorder whose
        /// text watermark checkbox is ticked. It does nothing unless the file watermark is enabled
        /// and a file name is present.
        /// </summary>
        private void WMScaleMouseUp(object sender, MouseEventArgs e)
        {
            if (!this.UseWaterMarkFile.Checked)
            {
                return;
            }
            if (string.IsNullOrEmpty(this.WaterMark.Text))
            {
                return;
            }
            if (Misc.gParent.Rec[0] != null && !this.UseWaterMarkText1.Checked)
            {
                Misc.gUseWaterMark[0] = true;
                Misc.gWaterMarkSize[0] = this.WMScale.Value;
                Misc.gParent.Rec[0].SetLogo(false);
            }
            if (Misc.gParent.Rec[1] != null && !this.UseWaterMarkText2.Checked)
            {
                Misc.gUseWaterMark[0] = true;
                Misc.gWaterMarkSize[0] = this.WMScale.Value;
                Misc.gParent.Rec[1].SetLogo(false);
            }
        }

        /// <summary>
        /// Restores the three template field names and switches all three fields on.
        /// </summary>
        private void DefaultClipNamingClick(object sender, EventArgs e)
        {
            this.FieldOnOff1.Checked = true;
            this.FieldOnOff2.Checked = true;
            this.FieldOnOff3.Checked = true;
            this.FieldText1.Text = "Act";
            this.FieldText2.Text = "Scene";
            this.FieldText3.Text = "Take";
        }

        /// <summary>
        /// Unchecking clears and disables the three field checkboxes and text boxes and hides the
        /// defaults button; checking enables them and switches all three fields on. SetupShown sets
        /// the saved field states after this has run.
        /// </summary>
        private void TemplateNamingCheckedChanged(object sender, EventArgs e)
        {
            if (!this.TemplateNaming.Checked)
            {
                this.FieldOnOff1.Checked = false;
                this.FieldOnOff2.Checked = false;
                this.FieldOnOff3.Checked = false;
                this.FieldOnOff1.Enabled = false;
                this.FieldOnOff2.Enabled = false;
                this.FieldOnOff3.Enabled = false;
                this.FieldText1.Enabled = false;
                this.FieldText2.Enabled = false;
                this.FieldText3.Enabled = false;
                this.DefaultClipNaming.Visible = false;
                return;
            }
            this.FieldOnOff1.Checked = true;
            this.FieldOnOff2.Checked = true;
            this.FieldOnOff3.Checked = true;
            this.FieldOnOff1.Enabled = true;
            this.FieldOnOff2.Enabled = true;
            this.FieldOnOff3.Enabled = true;
            this.FieldText1.Enabled = true;
            this.FieldText2.Enabled = true;
            this.FieldText3.Enabled = true;
            this.DefaultClipNaming.Visible = true;
        }

        /// <summary>
        /// Shared TextChanged handler for the channel name, watermark text and template field
        /// boxes; the sender must be a TextBox.
        /// </summary>
        private void FixTextFields(object sender, EventArgs e)
        {
            Misc.FixTextBox((TextBox)sender);
        }

        /// <summary>
        /// Launches an external LTC reader tool with no window and blocks the UI thread until it
        /// exits.
        /// </summary>
        private void SetLTCInputClick(object sender, EventArgs e)
        {
            Process process = new Process();
            process.StartInfo.FileName = "LTCReaderTest.exe";
            process.StartInfo.RedirectStandardOutput = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
            process.Start();

            Misc.SetWindowPos(process.Handle, process.Handle, 0, 0, 0, 0, (uint)(Misc.SetWindowPosFlags.IgnoreResize | Misc.SetWindowPosFlags.IgnoreMove));
            process.WaitForExit();
        }

        private void TimeOfDayCheckedChanged(object sender, EventArgs e)
        {
        }

        private void LTCCheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The file watermark and the text watermarks are mutually exclusive: checking the file
        /// unchecks both texts, and checking either text unchecks the file. Unchecking never
        /// cascades, because each handler acts only on a check.
        /// </summary>
        private void UseWaterMarkFileCheckedChanged(object sender, EventArgs e)
        {
            if (UseWaterMarkFile.Checked)
            {
                UseWaterMarkText1.Checked = false;
                UseWaterMarkText2.Checked = false;
            }
        }

        private void UseWaterMarkText1CheckedChanged(object sender, EventArgs e)
        {
            if (UseWaterMarkText1.Checked)
            {
                UseWaterMarkFile.Checked = false;
            }
        }

        private void UseWaterMarkText2CheckedChanged(object sender, EventArgs e)
        {
            if (UseWaterMarkText2.Checked)
            {
                UseWaterMarkFile.Checked = false;
            }
        }

        /// <summary>
        /// Choosing NDI hides the display-mode combo and, once loading is over, opens the NDI
        /// source chooser. A cancelled or empty choice keeps the previous source. A chosen source
        /// is written to Misc straight away and enables recording for the channel. Any other type
        /// shows the combo, locked while the channel records.
        /// </summary>
        private void Rec1ChanTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            string chanTypeName = Rec1ChanType.Text;
            if (chanTypeName == "NDI")
            {
                BMDDisplayMode1.Visible = false;
                if (!Starting)
                {
                    NDISourcesChoose sourceChooser = new NDISourcesChoose(Misc.gNDISourceName[0]);
                    sourceChooser.ShowDialog(this);
                    if (sourceChooser.SelSource == null)
                    {
                        return;
                    }
                    if (string.IsNullOrEmpty(sourceChooser.SelSource))
                    {
                        return;
                    }
                    Misc.gNDISourceName[0] = sourceChooser.SelSource;
                    RecCheck1.Checked = true;
                }
            }
            else if (chanTypeName == "SRT")
            {
                BMDDisplayMode1.Visible = false;
            }
            else
            {
                BMDDisplayMode1.Visible = true;
                BMDDisplayMode1.Enabled = !Misc.gRecording[0];
            }
        }

        /// <summary>
        /// The same logic as Rec1ChanTypeSelectedIndexChanged, using channel 1's source, checkbox
        /// and display-mode combo.
        /// </summary>
        private void Rec2ChanTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            string chanTypeName = Rec2ChanType.Text;
            if (chanTypeName == "NDI")
            {
                BMDDisplayMode2.Visible = false;
                if (!Starting)
                {
                    NDISourcesChoose sourceChooser = new NDISourcesChoose(Misc.gNDISourceName[1]);
                    sourceChooser.ShowDialog(this);
                    if (sourceChooser.SelSource == null)
                    {
                        return;
                    }
                    if (string.IsNullOrEmpty(sourceChooser.SelSource))
                    {
                        return;
                    }
                    Misc.gNDISourceName[1] = sourceChooser.SelSource;
                    RecCheck2.Checked = true;
                }
            }
            else if (chanTypeName == "SRT")
            {
                BMDDisplayMode2.Visible = false;
            }
            else
            {
                BMDDisplayMode2.Visible = true;
                BMDDisplayMode2.Enabled = !Misc.gRecording[1];
            }
        }

        /// <summary>
        /// The tooltip is cleared first, so only a channel whose saved type in Misc.ChanType is NDI
        /// shows its source name. An unsaved change in the combo does not affect it.
        /// </summary>
        private void Rec1ChanTypeMouseEnter(object sender, EventArgs e)
        {
            ToolTip1.SetToolTip(Rec1ChanType, "");
            if (Misc.ChanType[0] == (int)Misc.ChanTypes.NDI)
            {
                string toolTipText = Misc.gNDISourceName[0];
                ToolTip1.SetToolTip(Rec1ChanType, toolTipText);
            }
        }

        private void Rec2ChanTypeMouseEnter(object sender, EventArgs e)
        {
            ToolTip1.SetToolTip(Rec2ChanType, "");
            if (Misc.ChanType[1] == (int)Misc.ChanTypes.NDI)
            {
                string toolTipText = Misc.gNDISourceName[1];
                ToolTip1.SetToolTip(Rec2ChanType, toolTipText);
            }
        }

        /// <summary>
        /// Fill Frame, index 3, always switches the key type to Self Key; the user can still change
        /// it afterwards.
        /// </summary>
        private void OverlayPos_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (OverlayPos.SelectedIndex == 3)
            {
                Selfkey.Checked = true;
            }
        }

        /// <summary>
        /// Disposes the designer component container when disposing is true, then lets the base
        /// Form release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates, positions and styles every control and wires the event handlers used above. The
        /// item lists set here (channel types, display modes, positions, player resolutions,
        /// ResSel) define the indexes that SetupShown and OkClick store in Misc. Reordering any
        /// list changes what saved values mean.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Screener.Setup));
            this.Ok = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.RecCheck1 = new System.Windows.Forms.CheckBox();
            this.RecCheck2 = new System.Windows.Forms.CheckBox();
            this.ShowNetworkDrives = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.Rec1ChanType = new System.Windows.Forms.ComboBox();
            this.Rec2ChanType = new System.Windows.Forms.ComboBox();
            this.UseWaterMarkFile = new System.Windows.Forms.CheckBox();
            this.Selfkey = new System.Windows.Forms.RadioButton();
            this.Overlay = new System.Windows.Forms.RadioButton();
            this.WaterMarkFiles = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.WaterMark = new System.Windows.Forms.TextBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.BMDDisplayMode1 = new System.Windows.Forms.ComboBox();
            this.BMDDisplayMode2 = new System.Windows.Forms.ComboBox();
            this.ChanName2 = new System.Windows.Forms.TextBox();
            this.ChanName1 = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.ShowFrames2 = new System.Windows.Forms.CheckBox();
            this.ShowFrames1 = new System.Windows.Forms.CheckBox();
            this.TcPos2 = new System.Windows.Forms.ComboBox();
            this.TcPos1 = new System.Windows.Forms.ComboBox();
            this.TcBurnIn2 = new System.Windows.Forms.ComboBox();
            this.TcBurnIn1 = new System.Windows.Forms.ComboBox();
            this.NDIRes1 = new System.Windows.Forms.Label();
            this.NDIRes2 = new System.Windows.Forms.Label();
            this.ClipStoragePath = new System.Windows.Forms.TextBox();
            this.SetClipStoragePath = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.TimeCodeGroup = new System.Windows.Forms.GroupBox();
            this.SetLTCInput = new System.Windows.Forms.Button();
            this.ShowLtc = new System.Windows.Forms.CheckBox();
            this.TimeOfDay = new System.Windows.Forms.RadioButton();
            this.LTC = new System.Windows.Forms.RadioButton();
            this.WMOpacity = new System.Windows.Forms.TrackBar();
            this.label2 = new System.Windows.Forms.Label();
            this.WMScale = new System.Windows.Forms.TrackBar();
            this.label9 = new System.Windows.Forms.Label();
            this.CompressionQuality = new System.Windows.Forms.ComboBox();
            this.WaterMarkText1 = new System.Windows.Forms.TextBox();
            this.UseWaterMarkText1 = new System.Windows.Forms.CheckBox();
            this.TextPos1 = new System.Windows.Forms.ComboBox();
            this.TextPos2 = new System.Windows.Forms.ComboBox();
            this.UseWaterMarkText2 = new System.Windows.Forms.CheckBox();
            this.WaterMarkText2 = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.WaterMarkGroup = new System.Windows.Forms.GroupBox();
            this.OverlayPos = new System.Windows.Forms.ComboBox();
            this.Text2Opacity = new System.Windows.Forms.TrackBar();
            this.Text1Opacity = new System.Windows.Forms.TrackBar();
            this.Text2Scale = new System.Windows.Forms.TrackBar();
            this.Text1Scale = new System.Windows.Forms.TrackBar();
            this.PlayResolutionLabel = new System.Windows.Forms.Label();
            this.PlayerResolution = new System.Windows.Forms.ComboBox();
            this.FieldOnOff1 = new System.Windows.Forms.CheckBox();
            this.FieldText1 = new System.Windows.Forms.TextBox();
            this.FieldText2 = new System.Windows.Forms.TextBox();
            this.FieldOnOff2 = new System.Windows.Forms.CheckBox();
            this.FieldText3 = new System.Windows.Forms.TextBox();
            this.FieldOnOff3 = new System.Windows.Forms.CheckBox();
            this.DefaultClipNaming = new System.Windows.Forms.Button();
            this.TemplateNaming = new System.Windows.Forms.CheckBox();
            this.ResSel = new System.Windows.Forms.ComboBox();
            this.RecResolutionLabel = new System.Windows.Forms.Label();
            this.ChanNameFirst = new System.Windows.Forms.CheckBox();
            this.AppendDateTime = new System.Windows.Forms.CheckBox();
            this.TemplateGroupBox = new System.Windows.Forms.GroupBox();
            this.groupBox5.SuspendLayout();
            this.TimeCodeGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.WMOpacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.WMScale)).BeginInit();
            this.WaterMarkGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Text2Opacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Text1Opacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Text2Scale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Text1Scale)).BeginInit();
            this.TemplateGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // Ok
            // 
            this.Ok.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Ok.Location = new System.Drawing.Point(16, 475);
            this.Ok.Name = "Ok";
            this.Ok.Size = new System.Drawing.Size(60, 35);
            this.Ok.TabIndex = 2;
            this.Ok.Text = "Ok";
            this.Ok.UseVisualStyleBackColor = true;
            this.Ok.Click += new System.EventHandler(this.OkClick);
            this.Ok.Paint += new System.Windows.Forms.PaintEventHandler(this.ButtonPaint);
            this.Ok.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseDown);
            this.Ok.MouseEnter += new System.EventHandler(this.ButtonMouseEnter);
            this.Ok.MouseLeave += new System.EventHandler(this.ButtonMouseLeave);
            this.Ok.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseUp);
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Cancel.Location = new System.Drawing.Point(747, 475);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(60, 35);
            this.Cancel.TabIndex = 3;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.CancelClick);
            this.Cancel.Paint += new System.Windows.Forms.PaintEventHandler(this.ButtonPaint);
            this.Cancel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseDown);
            this.Cancel.MouseEnter += new System.EventHandler(this.ButtonMouseEnter);
            this.Cancel.MouseLeave += new System.EventHandler(this.ButtonMouseLeave);
            this.Cancel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseUp);
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.label3.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(74, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(67, 20);
            this.label3.TabIndex = 82;
            this.label3.Text = "Name";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // RecCheck1
            // 
            this.RecCheck1.BackColor = System.Drawing.Color.Transparent;
            this.RecCheck1.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.RecCheck1.Location = new System.Drawing.Point(6, 24);
            this.RecCheck1.Name = "RecCheck1";
            this.RecCheck1.Size = new System.Drawing.Size(29, 20);
            this.RecCheck1.TabIndex = 86;
            this.RecCheck1.Text = "1";
            this.RecCheck1.UseVisualStyleBackColor = false;
            // 
            // RecCheck2
            // 
            this.RecCheck2.BackColor = System.Drawing.Color.Transparent;
            this.RecCheck2.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.RecCheck2.Location = new System.Drawing.Point(6, 54);
            this.RecCheck2.Name = "RecCheck2";
            this.RecCheck2.Size = new System.Drawing.Size(29, 20);
            this.RecCheck2.TabIndex = 87;
            this.RecCheck2.Text = "2";
            this.RecCheck2.UseVisualStyleBackColor = false;
            // 
            // ShowNetworkDrives
            // 
            this.ShowNetworkDrives.BackColor = System.Drawing.Color.Transparent;
            this.ShowNetworkDrives.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ShowNetworkDrives.ForeColor = System.Drawing.Color.White;
            this.ShowNetworkDrives.Location = new System.Drawing.Point(220, 304);
            this.ShowNetworkDrives.Name = "ShowNetworkDrives";
            this.ShowNetworkDrives.Size = new System.Drawing.Size(129, 56);
            this.ShowNetworkDrives.TabIndex = 97;
            this.ShowNetworkDrives.Text = "Include Network Drives in USB Combos";
            this.ShowNetworkDrives.UseVisualStyleBackColor = false;
            // 
            // label11
            // 
            this.label11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.label11.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.ForeColor = System.Drawing.Color.White;
            this.label11.Location = new System.Drawing.Point(290, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(89, 20);
            this.label11.TabIndex = 106;
            this.label11.Text = "Resolution";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Rec1ChanType
            // 
            this.Rec1ChanType.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.Rec1ChanType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Rec1ChanType.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Rec1ChanType.ForeColor = System.Drawing.Color.White;
            this.Rec1ChanType.FormattingEnabled = true;
            this.Rec1ChanType.Items.AddRange(new object[] {
            "DeckLink",
            "NDI"});
            this.Rec1ChanType.Location = new System.Drawing.Point(175, 23);
            this.Rec1ChanType.Name = "Rec1ChanType";
            this.Rec1ChanType.Size = new System.Drawing.Size(80, 23);
            this.Rec1ChanType.TabIndex = 107;
            this.Rec1ChanType.SelectedIndexChanged += new System.EventHandler(this.Rec1ChanTypeSelectedIndexChanged);
            this.Rec1ChanType.MouseEnter += new System.EventHandler(this.Rec1ChanTypeMouseEnter);
            // 
            // Rec2ChanType
            // 
            this.Rec2ChanType.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.Rec2ChanType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Rec2ChanType.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Rec2ChanType.ForeColor = System.Drawing.Color.White;
            this.Rec2ChanType.FormattingEnabled = true;
            this.Rec2ChanType.Items.AddRange(new object[] {
            "DeckLink",
            "NDI"});
            this.Rec2ChanType.Location = new System.Drawing.Point(175, 56);
            this.Rec2ChanType.Name = "Rec2ChanType";
            this.Rec2ChanType.Size = new System.Drawing.Size(80, 23);
            this.Rec2ChanType.TabIndex = 108;
            this.Rec2ChanType.SelectedIndexChanged += new System.EventHandler(this.Rec2ChanTypeSelectedIndexChanged);
            this.Rec2ChanType.MouseEnter += new System.EventHandler(this.Rec2ChanTypeMouseEnter);
            // 
            // UseWaterMarkFile
            // 
            this.UseWaterMarkFile.BackColor = System.Drawing.Color.Transparent;
            this.UseWaterMarkFile.ForeColor = System.Drawing.Color.White;
            this.UseWaterMarkFile.Location = new System.Drawing.Point(8, 22);
            this.UseWaterMarkFile.Name = "UseWaterMarkFile";
            this.UseWaterMarkFile.Size = new System.Drawing.Size(82, 38);
            this.UseWaterMarkFile.TabIndex = 111;
            this.UseWaterMarkFile.Text = "Water Mark File";
            this.UseWaterMarkFile.UseVisualStyleBackColor = false;
            this.UseWaterMarkFile.CheckedChanged += new System.EventHandler(this.UseWaterMarkFileCheckedChanged);
            // 
            // Selfkey
            // 
            this.Selfkey.BackColor = System.Drawing.Color.Transparent;
            this.Selfkey.Checked = true;
            this.Selfkey.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Selfkey.ForeColor = System.Drawing.Color.White;
            this.Selfkey.Location = new System.Drawing.Point(88, 57);
            this.Selfkey.Name = "Selfkey";
            this.Selfkey.Size = new System.Drawing.Size(80, 20);
            this.Selfkey.TabIndex = 88;
            this.Selfkey.TabStop = true;
            this.Selfkey.Text = "Self Key";
            this.Selfkey.UseVisualStyleBackColor = false;
            // 
            // Overlay
            // 
            this.Overlay.BackColor = System.Drawing.Color.Transparent;
            this.Overlay.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Overlay.ForeColor = System.Drawing.Color.White;
            this.Overlay.Location = new System.Drawing.Point(176, 57);
            this.Overlay.Name = "Overlay";
            this.Overlay.Size = new System.Drawing.Size(80, 20);
            this.Overlay.TabIndex = 89;
            this.Overlay.Text = "Overlay";
            this.Overlay.UseVisualStyleBackColor = false;
            // 
            // WaterMarkFiles
            // 
            this.WaterMarkFiles.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.WaterMarkFiles.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.WaterMarkFiles.Location = new System.Drawing.Point(350, 30);
            this.WaterMarkFiles.Name = "WaterMarkFiles";
            this.WaterMarkFiles.Size = new System.Drawing.Size(30, 25);
            this.WaterMarkFiles.TabIndex = 114;
            this.WaterMarkFiles.Text = "...";
            this.WaterMarkFiles.UseVisualStyleBackColor = true;
            this.WaterMarkFiles.Click += new System.EventHandler(this.WaterMarkFilesClick);
            this.WaterMarkFiles.Paint += new System.Windows.Forms.PaintEventHandler(this.ButtonPaint);
            this.WaterMarkFiles.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseDown);
            this.WaterMarkFiles.MouseEnter += new System.EventHandler(this.ButtonMouseEnter);
            this.WaterMarkFiles.MouseLeave += new System.EventHandler(this.ButtonMouseLeave);
            this.WaterMarkFiles.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseUp);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // WaterMark
            // 
            this.WaterMark.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.WaterMark.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.WaterMark.ForeColor = System.Drawing.Color.White;
            this.WaterMark.Location = new System.Drawing.Point(88, 30);
            this.WaterMark.Name = "WaterMark";
            this.WaterMark.Size = new System.Drawing.Size(256, 25);
            this.WaterMark.TabIndex = 115;
            // 
            // groupBox5
            // 
            this.groupBox5.BackColor = System.Drawing.Color.Transparent;
            this.groupBox5.Controls.Add(this.label1);
            this.groupBox5.Controls.Add(this.BMDDisplayMode1);
            this.groupBox5.Controls.Add(this.BMDDisplayMode2);
            this.groupBox5.Controls.Add(this.ChanName2);
            this.groupBox5.Controls.Add(this.ChanName1);
            this.groupBox5.Controls.Add(this.label12);
            this.groupBox5.Controls.Add(this.label6);
            this.groupBox5.Controls.Add(this.ShowFrames2);
            this.groupBox5.Controls.Add(this.ShowFrames1);
            this.groupBox5.Controls.Add(this.TcPos2);
            this.groupBox5.Controls.Add(this.TcPos1);
            this.groupBox5.Controls.Add(this.TcBurnIn2);
            this.groupBox5.Controls.Add(this.TcBurnIn1);
            this.groupBox5.Controls.Add(this.label3);
            this.groupBox5.Controls.Add(this.Rec1ChanType);
            this.groupBox5.Controls.Add(this.RecCheck2);
            this.groupBox5.Controls.Add(this.RecCheck1);
            this.groupBox5.Controls.Add(this.Rec2ChanType);
            this.groupBox5.Controls.Add(this.label11);
            this.groupBox5.Controls.Add(this.NDIRes1);
            this.groupBox5.Controls.Add(this.NDIRes2);
            this.groupBox5.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox5.ForeColor = System.Drawing.Color.White;
            this.groupBox5.Location = new System.Drawing.Point(16, 8);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(791, 90);
            this.groupBox5.TabIndex = 132;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Chans";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(185, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 20);
            this.label1.TabIndex = 151;
            this.label1.Text = "Source";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // BMDDisplayMode1
            // 
            this.BMDDisplayMode1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.BMDDisplayMode1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BMDDisplayMode1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BMDDisplayMode1.ForeColor = System.Drawing.Color.White;
            this.BMDDisplayMode1.FormattingEnabled = true;
            this.BMDDisplayMode1.Items.AddRange(new object[] {
            "1080i 59.94",
            "720p 59.94",
            "1080i 50",
            "720p 50",
            "1080p 29.97",
            "1080p 25",
            "1080p 23.98",
            "1080p 59.94",
            "1080p 50"});
            this.BMDDisplayMode1.Location = new System.Drawing.Point(276, 20);
            this.BMDDisplayMode1.Name = "BMDDisplayMode1";
            this.BMDDisplayMode1.Size = new System.Drawing.Size(113, 23);
            this.BMDDisplayMode1.TabIndex = 149;
            // 
            // BMDDisplayMode2
            // 
            this.BMDDisplayMode2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.BMDDisplayMode2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BMDDisplayMode2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BMDDisplayMode2.ForeColor = System.Drawing.Color.White;
            this.BMDDisplayMode2.FormattingEnabled = true;
            this.BMDDisplayMode2.Items.AddRange(new object[] {
            "1080i 59.94",
            "720p 59.94",
            "1080i 50",
            "720p 50",
            "1080p 29.97",
            "1080p 25",
            "1080p 23.98",
            "1080p 59.94",
            "1080p 50"});
            this.BMDDisplayMode2.Location = new System.Drawing.Point(276, 57);
            this.BMDDisplayMode2.Name = "BMDDisplayMode2";
            this.BMDDisplayMode2.Size = new System.Drawing.Size(113, 23);
            this.BMDDisplayMode2.TabIndex = 150;
            // 
            // ChanName2
            // 
            this.ChanName2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.ChanName2.ForeColor = System.Drawing.Color.White;
            this.ChanName2.Location = new System.Drawing.Point(56, 56);
            this.ChanName2.MaxLength = 30;
            this.ChanName2.Name = "ChanName2";
            this.ChanName2.Size = new System.Drawing.Size(104, 25);
            this.ChanName2.TabIndex = 148;
            this.ChanName2.Text = "Rec 2";
            this.ChanName2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ChanName2.TextChanged += new System.EventHandler(this.FixTextFields);
            // 
            // ChanName1
            // 
            this.ChanName1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.ChanName1.ForeColor = System.Drawing.Color.White;
            this.ChanName1.Location = new System.Drawing.Point(56, 24);
            this.ChanName1.MaxLength = 30;
            this.ChanName1.Name = "ChanName1";
            this.ChanName1.Size = new System.Drawing.Size(104, 25);
            this.ChanName1.TabIndex = 147;
            this.ChanName1.Text = "Rec 1";
            this.ChanName1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ChanName1.TextChanged += new System.EventHandler(this.FixTextFields);
            // 
            // label12
            // 
            this.label12.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.label12.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.ForeColor = System.Drawing.Color.White;
            this.label12.Location = new System.Drawing.Point(537, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(100, 20);
            this.label12.TabIndex = 146;
            this.label12.Text = "TC Position";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.label6.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(411, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(100, 20);
            this.label6.TabIndex = 145;
            this.label6.Text = "TC Burn In";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ShowFrames2
            // 
            this.ShowFrames2.BackColor = System.Drawing.Color.Transparent;
            this.ShowFrames2.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ShowFrames2.ForeColor = System.Drawing.Color.White;
            this.ShowFrames2.Location = new System.Drawing.Point(662, 56);
            this.ShowFrames2.Name = "ShowFrames2";
            this.ShowFrames2.Size = new System.Drawing.Size(104, 20);
            this.ShowFrames2.TabIndex = 144;
            this.ShowFrames2.Text = "Show Frames";
            this.ShowFrames2.UseVisualStyleBackColor = false;
            // 
            // ShowFrames1
            // 
            this.ShowFrames1.BackColor = System.Drawing.Color.Transparent;
            this.ShowFrames1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ShowFrames1.ForeColor = System.Drawing.Color.White;
            this.ShowFrames1.Location = new System.Drawing.Point(662, 24);
            this.ShowFrames1.Name = "ShowFrames1";
            this.ShowFrames1.Size = new System.Drawing.Size(104, 20);
            this.ShowFrames1.TabIndex = 143;
            this.ShowFrames1.Text = "Show Frames";
            this.ShowFrames1.UseVisualStyleBackColor = false;
            // 
            // TcPos2
            // 
            this.TcPos2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.TcPos2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TcPos2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TcPos2.ForeColor = System.Drawing.Color.White;
            this.TcPos2.FormattingEnabled = true;
            this.TcPos2.Items.AddRange(new object[] {
            "Upper Center",
            "Upper Left",
            "Upper Right",
            "Lower Center",
            "Lower Left",
            "Lower Right",
            "Center"});
            this.TcPos2.Location = new System.Drawing.Point(537, 56);
            this.TcPos2.Name = "TcPos2";
            this.TcPos2.Size = new System.Drawing.Size(100, 23);
            this.TcPos2.TabIndex = 142;
            // 
            // TcPos1
            // 
            this.TcPos1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.TcPos1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TcPos1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TcPos1.ForeColor = System.Drawing.Color.White;
            this.TcPos1.FormattingEnabled = true;
            this.TcPos1.Items.AddRange(new object[] {
            "Upper Center",
            "Upper Left",
            "Upper Right",
            "Lower Center",
            "Lower Left",
            "Lower Right",
            "Center"});
            this.TcPos1.Location = new System.Drawing.Point(537, 24);
            this.TcPos1.Name = "TcPos1";
            this.TcPos1.Size = new System.Drawing.Size(100, 23);
            this.TcPos1.TabIndex = 141;
            // 
            // TcBurnIn2
            // 
            this.TcBurnIn2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.TcBurnIn2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TcBurnIn2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TcBurnIn2.ForeColor = System.Drawing.Color.White;
            this.TcBurnIn2.FormattingEnabled = true;
            this.TcBurnIn2.Items.AddRange(new object[] {
            "Off",
            "Overlay",
            "Translucent 1",
            "Translucent 2",
            "No BG"});
            this.TcBurnIn2.Location = new System.Drawing.Point(411, 56);
            this.TcBurnIn2.Name = "TcBurnIn2";
            this.TcBurnIn2.Size = new System.Drawing.Size(100, 23);
            this.TcBurnIn2.TabIndex = 140;
            // 
            // TcBurnIn1
            // 
            this.TcBurnIn1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.TcBurnIn1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TcBurnIn1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TcBurnIn1.ForeColor = System.Drawing.Color.White;
            this.TcBurnIn1.FormattingEnabled = true;
            this.TcBurnIn1.Items.AddRange(new object[] {
            "Off",
            "Overlay",
            "Translucent 1",
            "Translucent 2",
            "No BG"});
            this.TcBurnIn1.Location = new System.Drawing.Point(411, 24);
            this.TcBurnIn1.Name = "TcBurnIn1";
            this.TcBurnIn1.Size = new System.Drawing.Size(100, 23);
            this.TcBurnIn1.TabIndex = 139;
            // 
            // NDIRes1
            // 
            this.NDIRes1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.NDIRes1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NDIRes1.ForeColor = System.Drawing.Color.White;
            this.NDIRes1.Location = new System.Drawing.Point(258, 23);
            this.NDIRes1.Name = "NDIRes1";
            this.NDIRes1.Size = new System.Drawing.Size(131, 20);
            this.NDIRes1.TabIndex = 152;
            this.NDIRes1.Text = "Resolution";
            this.NDIRes1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // NDIRes2
            // 
            this.NDIRes2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.NDIRes2.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NDIRes2.ForeColor = System.Drawing.Color.White;
            this.NDIRes2.Location = new System.Drawing.Point(258, 57);
            this.NDIRes2.Name = "NDIRes2";
            this.NDIRes2.Size = new System.Drawing.Size(131, 20);
            this.NDIRes2.TabIndex = 153;
            this.NDIRes2.Text = "Resolution";
            this.NDIRes2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ClipStoragePath
            // 
            this.ClipStoragePath.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.ClipStoragePath.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.ClipStoragePath.ForeColor = System.Drawing.Color.White;
            this.ClipStoragePath.Location = new System.Drawing.Point(217, 482);
            this.ClipStoragePath.Name = "ClipStoragePath";
            this.ClipStoragePath.Size = new System.Drawing.Size(458, 25);
            this.ClipStoragePath.TabIndex = 137;
            // 
            // SetClipStoragePath
            // 
            this.SetClipStoragePath.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SetClipStoragePath.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.SetClipStoragePath.Location = new System.Drawing.Point(683, 482);
            this.SetClipStoragePath.Name = "SetClipStoragePath";
            this.SetClipStoragePath.Size = new System.Drawing.Size(30, 25);
            this.SetClipStoragePath.TabIndex = 136;
            this.SetClipStoragePath.Text = "...";
            this.SetClipStoragePath.UseVisualStyleBackColor = true;
            this.SetClipStoragePath.Click += new System.EventHandler(this.SetLormezaWatchFolderClick);
            this.SetClipStoragePath.Paint += new System.Windows.Forms.PaintEventHandler(this.ButtonPaint);
            this.SetClipStoragePath.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseDown);
            this.SetClipStoragePath.MouseEnter += new System.EventHandler(this.ButtonMouseEnter);
            this.SetClipStoragePath.MouseLeave += new System.EventHandler(this.ButtonMouseLeave);
            this.SetClipStoragePath.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseUp);
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(104, 481);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(112, 25);
            this.label4.TabIndex = 135;
            this.label4.Text = "Clip Storage Path";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // TimeCodeGroup
            // 
            this.TimeCodeGroup.Controls.Add(this.SetLTCInput);
            this.TimeCodeGroup.Controls.Add(this.ShowLtc);
            this.TimeCodeGroup.Controls.Add(this.TimeOfDay);
            this.TimeCodeGroup.Controls.Add(this.LTC);
            this.TimeCodeGroup.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TimeCodeGroup.ForeColor = System.Drawing.Color.White;
            this.TimeCodeGroup.Location = new System.Drawing.Point(16, 292);
            this.TimeCodeGroup.Name = "TimeCodeGroup";
            this.TimeCodeGroup.Size = new System.Drawing.Size(194, 68);
            this.TimeCodeGroup.TabIndex = 141;
            this.TimeCodeGroup.TabStop = false;
            this.TimeCodeGroup.Text = "Timecode";
            // 
            // SetLTCInput
            // 
            this.SetLTCInput.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SetLTCInput.ForeColor = System.Drawing.Color.Black;
            this.SetLTCInput.Location = new System.Drawing.Point(136, 18);
            this.SetLTCInput.Name = "SetLTCInput";
            this.SetLTCInput.Size = new System.Drawing.Size(48, 42);
            this.SetLTCInput.TabIndex = 165;
            this.SetLTCInput.Text = "LTC Input";
            this.SetLTCInput.UseVisualStyleBackColor = true;
            this.SetLTCInput.Click += new System.EventHandler(this.SetLTCInputClick);
            this.SetLTCInput.Paint += new System.Windows.Forms.PaintEventHandler(this.ButtonPaint);
            this.SetLTCInput.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseDown);
            this.SetLTCInput.MouseEnter += new System.EventHandler(this.ButtonMouseEnter);
            this.SetLTCInput.MouseLeave += new System.EventHandler(this.ButtonMouseLeave);
            this.SetLTCInput.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseUp);
            // 
            // ShowLtc
            // 
            this.ShowLtc.ForeColor = System.Drawing.Color.White;
            this.ShowLtc.Location = new System.Drawing.Point(65, 39);
            this.ShowLtc.Name = "ShowLtc";
            this.ShowLtc.Size = new System.Drawing.Size(58, 24);
            this.ShowLtc.TabIndex = 164;
            this.ShowLtc.Text = "Show";
            this.ShowLtc.UseVisualStyleBackColor = true;
            // 
            // TimeOfDay
            // 
            this.TimeOfDay.BackColor = System.Drawing.Color.Transparent;
            this.TimeOfDay.Checked = true;
            this.TimeOfDay.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TimeOfDay.ForeColor = System.Drawing.Color.White;
            this.TimeOfDay.Location = new System.Drawing.Point(12, 16);
            this.TimeOfDay.Name = "TimeOfDay";
            this.TimeOfDay.Size = new System.Drawing.Size(98, 20);
            this.TimeOfDay.TabIndex = 88;
            this.TimeOfDay.TabStop = true;
            this.TimeOfDay.Text = "Time of Day";
            this.TimeOfDay.UseVisualStyleBackColor = false;
            this.TimeOfDay.CheckedChanged += new System.EventHandler(this.TimeOfDayCheckedChanged);
            // 
            // LTC
            // 
            this.LTC.BackColor = System.Drawing.Color.Transparent;
            this.LTC.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LTC.ForeColor = System.Drawing.Color.White;
            this.LTC.Location = new System.Drawing.Point(12, 40);
            this.LTC.Name = "LTC";
            this.LTC.Size = new System.Drawing.Size(50, 20);
            this.LTC.TabIndex = 89;
            this.LTC.Text = "LTC";
            this.LTC.UseVisualStyleBackColor = false;
            this.LTC.CheckedChanged += new System.EventHandler(this.LTCCheckedChanged);
            // 
            // WMOpacity
            // 
            this.WMOpacity.AutoSize = false;
            this.WMOpacity.BackColor = System.Drawing.Color.DimGray;
            this.WMOpacity.Location = new System.Drawing.Point(641, 24);
            this.WMOpacity.Maximum = 100;
            this.WMOpacity.Minimum = 5;
            this.WMOpacity.Name = "WMOpacity";
            this.WMOpacity.Size = new System.Drawing.Size(136, 28);
            this.WMOpacity.SmallChange = 5;
            this.WMOpacity.TabIndex = 142;
            this.WMOpacity.TickFrequency = 10;
            this.WMOpacity.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.WMOpacity.Value = 100;
            this.WMOpacity.Scroll += new System.EventHandler(this.WMOpacityScroll);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(663, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(94, 20);
            this.label2.TabIndex = 143;
            this.label2.Text = "Opacity";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // WMScale
            // 
            this.WMScale.AutoSize = false;
            this.WMScale.BackColor = System.Drawing.Color.DimGray;
            this.WMScale.Location = new System.Drawing.Point(480, 24);
            this.WMScale.Maximum = 100;
            this.WMScale.Minimum = 30;
            this.WMScale.Name = "WMScale";
            this.WMScale.Size = new System.Drawing.Size(136, 28);
            this.WMScale.SmallChange = 10;
            this.WMScale.TabIndex = 144;
            this.WMScale.TickFrequency = 10;
            this.WMScale.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.WMScale.Value = 100;
            this.WMScale.Scroll += new System.EventHandler(this.WMScaleScroll);
            this.WMScale.MouseUp += new System.Windows.Forms.MouseEventHandler(this.WMScaleMouseUp);
            // 
            // label9
            // 
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.ForeColor = System.Drawing.Color.White;
            this.label9.Location = new System.Drawing.Point(669, 302);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(138, 20);
            this.label9.TabIndex = 147;
            this.label9.Text = "Compression Quality";
            this.label9.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // CompressionQuality
            // 
            this.CompressionQuality.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.CompressionQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CompressionQuality.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CompressionQuality.ForeColor = System.Drawing.Color.White;
            this.CompressionQuality.FormattingEnabled = true;
            this.CompressionQuality.Items.AddRange(new object[] {
            "3 Mbs (Low)",
            "4 Mbs (Default)",
            "5 Mbs (High)",
            "6 Mbs (Highest)"});
            this.CompressionQuality.Location = new System.Drawing.Point(669, 329);
            this.CompressionQuality.Name = "CompressionQuality";
            this.CompressionQuality.Size = new System.Drawing.Size(138, 23);
            this.CompressionQuality.TabIndex = 148;
            // 
            // WaterMarkText1
            // 
            this.WaterMarkText1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.WaterMarkText1.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.WaterMarkText1.ForeColor = System.Drawing.Color.White;
            this.WaterMarkText1.Location = new System.Drawing.Point(88, 92);
            this.WaterMarkText1.Name = "WaterMarkText1";
            this.WaterMarkText1.Size = new System.Drawing.Size(291, 25);
            this.WaterMarkText1.TabIndex = 150;
            this.WaterMarkText1.TextChanged += new System.EventHandler(this.FixTextFields);
            // 
            // UseWaterMarkText1
            // 
            this.UseWaterMarkText1.BackColor = System.Drawing.Color.Transparent;
            this.UseWaterMarkText1.ForeColor = System.Drawing.Color.White;
            this.UseWaterMarkText1.Location = new System.Drawing.Point(8, 94);
            this.UseWaterMarkText1.Name = "UseWaterMarkText1";
            this.UseWaterMarkText1.Size = new System.Drawing.Size(80, 20);
            this.UseWaterMarkText1.TabIndex = 151;
            this.UseWaterMarkText1.Text = "Rec 1 Text";
            this.UseWaterMarkText1.UseVisualStyleBackColor = false;
            this.UseWaterMarkText1.CheckedChanged += new System.EventHandler(this.UseWaterMarkText1CheckedChanged);
            // 
            // TextPos1
            // 
            this.TextPos1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.TextPos1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TextPos1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TextPos1.ForeColor = System.Drawing.Color.White;
            this.TextPos1.FormattingEnabled = true;
            this.TextPos1.Items.AddRange(new object[] {
            "Top",
            "Middle",
            "Bottom"});
            this.TextPos1.Location = new System.Drawing.Point(389, 94);
            this.TextPos1.Name = "TextPos1";
            this.TextPos1.Size = new System.Drawing.Size(80, 23);
            this.TextPos1.TabIndex = 152;
            // 
            // TextPos2
            // 
            this.TextPos2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.TextPos2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TextPos2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TextPos2.ForeColor = System.Drawing.Color.White;
            this.TextPos2.FormattingEnabled = true;
            this.TextPos2.Items.AddRange(new object[] {
            "Top",
            "Middle",
            "Bottom"});
            this.TextPos2.Location = new System.Drawing.Point(389, 132);
            this.TextPos2.Name = "TextPos2";
            this.TextPos2.Size = new System.Drawing.Size(80, 23);
            this.TextPos2.TabIndex = 156;
            // 
            // UseWaterMarkText2
            // 
            this.UseWaterMarkText2.BackColor = System.Drawing.Color.Transparent;
            this.UseWaterMarkText2.ForeColor = System.Drawing.Color.White;
            this.UseWaterMarkText2.Location = new System.Drawing.Point(8, 133);
            this.UseWaterMarkText2.Name = "UseWaterMarkText2";
            this.UseWaterMarkText2.Size = new System.Drawing.Size(84, 20);
            this.UseWaterMarkText2.TabIndex = 155;
            this.UseWaterMarkText2.Text = "Rec 2 Text";
            this.UseWaterMarkText2.UseVisualStyleBackColor = false;
            this.UseWaterMarkText2.CheckedChanged += new System.EventHandler(this.UseWaterMarkText2CheckedChanged);
            // 
            // WaterMarkText2
            // 
            this.WaterMarkText2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.WaterMarkText2.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.WaterMarkText2.ForeColor = System.Drawing.Color.White;
            this.WaterMarkText2.Location = new System.Drawing.Point(88, 131);
            this.WaterMarkText2.Name = "WaterMarkText2";
            this.WaterMarkText2.Size = new System.Drawing.Size(291, 25);
            this.WaterMarkText2.TabIndex = 154;
            this.WaterMarkText2.TextChanged += new System.EventHandler(this.FixTextFields);
            // 
            // label17
            // 
            this.label17.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.label17.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label17.ForeColor = System.Drawing.Color.White;
            this.label17.Location = new System.Drawing.Point(508, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(78, 20);
            this.label17.TabIndex = 158;
            this.label17.Text = "Scale";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // WaterMarkGroup
            // 
            this.WaterMarkGroup.Controls.Add(this.Overlay);
            this.WaterMarkGroup.Controls.Add(this.Selfkey);
            this.WaterMarkGroup.Controls.Add(this.OverlayPos);
            this.WaterMarkGroup.Controls.Add(this.Text2Opacity);
            this.WaterMarkGroup.Controls.Add(this.Text1Opacity);
            this.WaterMarkGroup.Controls.Add(this.Text2Scale);
            this.WaterMarkGroup.Controls.Add(this.Text1Scale);
            this.WaterMarkGroup.Controls.Add(this.label17);
            this.WaterMarkGroup.Controls.Add(this.WaterMark);
            this.WaterMarkGroup.Controls.Add(this.WMOpacity);
            this.WaterMarkGroup.Controls.Add(this.label2);
            this.WaterMarkGroup.Controls.Add(this.WMScale);
            this.WaterMarkGroup.Controls.Add(this.UseWaterMarkFile);
            this.WaterMarkGroup.Controls.Add(this.TextPos2);
            this.WaterMarkGroup.Controls.Add(this.UseWaterMarkText1);
            this.WaterMarkGroup.Controls.Add(this.WaterMarkText1);
            this.WaterMarkGroup.Controls.Add(this.WaterMarkText2);
            this.WaterMarkGroup.Controls.Add(this.TextPos1);
            this.WaterMarkGroup.Controls.Add(this.WaterMarkFiles);
            this.WaterMarkGroup.Controls.Add(this.UseWaterMarkText2);
            this.WaterMarkGroup.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.WaterMarkGroup.ForeColor = System.Drawing.Color.White;
            this.WaterMarkGroup.Location = new System.Drawing.Point(16, 106);
            this.WaterMarkGroup.Name = "WaterMarkGroup";
            this.WaterMarkGroup.Size = new System.Drawing.Size(791, 172);
            this.WaterMarkGroup.TabIndex = 160;
            this.WaterMarkGroup.TabStop = false;
            this.WaterMarkGroup.Text = "Water Marks";
            // 
            // OverlayPos
            // 
            this.OverlayPos.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.OverlayPos.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.OverlayPos.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OverlayPos.ForeColor = System.Drawing.Color.White;
            this.OverlayPos.FormattingEnabled = true;
            this.OverlayPos.Items.AddRange(new object[] {
            "Top",
            "Middle",
            "Bottom",
            "Fill Frame"});
            this.OverlayPos.Location = new System.Drawing.Point(389, 32);
            this.OverlayPos.Name = "OverlayPos";
            this.OverlayPos.Size = new System.Drawing.Size(80, 23);
            this.OverlayPos.TabIndex = 163;
            this.OverlayPos.SelectedIndexChanged += new System.EventHandler(this.OverlayPos_SelectedIndexChanged);
            // 
            // Text2Opacity
            // 
            this.Text2Opacity.AutoSize = false;
            this.Text2Opacity.BackColor = System.Drawing.Color.DimGray;
            this.Text2Opacity.Location = new System.Drawing.Point(641, 132);
            this.Text2Opacity.Maximum = 100;
            this.Text2Opacity.Minimum = 5;
            this.Text2Opacity.Name = "Text2Opacity";
            this.Text2Opacity.Size = new System.Drawing.Size(136, 28);
            this.Text2Opacity.SmallChange = 5;
            this.Text2Opacity.TabIndex = 162;
            this.Text2Opacity.TickFrequency = 10;
            this.Text2Opacity.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.Text2Opacity.Value = 100;
            this.Text2Opacity.Scroll += new System.EventHandler(this.Text2OpacityScroll);
            // 
            // Text1Opacity
            // 
            this.Text1Opacity.AutoSize = false;
            this.Text1Opacity.BackColor = System.Drawing.Color.DimGray;
            this.Text1Opacity.Location = new System.Drawing.Point(641, 92);
            this.Text1Opacity.Maximum = 100;
            this.Text1Opacity.Minimum = 5;
            this.Text1Opacity.Name = "Text1Opacity";
            this.Text1Opacity.Size = new System.Drawing.Size(136, 28);
            this.Text1Opacity.SmallChange = 5;
            this.Text1Opacity.TabIndex = 161;
            this.Text1Opacity.TickFrequency = 10;
            this.Text1Opacity.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.Text1Opacity.Value = 100;
            this.Text1Opacity.Scroll += new System.EventHandler(this.Text1OpacityScroll);
            // 
            // Text2Scale
            // 
            this.Text2Scale.AutoSize = false;
            this.Text2Scale.BackColor = System.Drawing.Color.DimGray;
            this.Text2Scale.Location = new System.Drawing.Point(480, 132);
            this.Text2Scale.Maximum = 100;
            this.Text2Scale.Minimum = 30;
            this.Text2Scale.Name = "Text2Scale";
            this.Text2Scale.Size = new System.Drawing.Size(136, 28);
            this.Text2Scale.SmallChange = 10;
            this.Text2Scale.TabIndex = 160;
            this.Text2Scale.TickFrequency = 10;
            this.Text2Scale.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.Text2Scale.Value = 100;
            this.Text2Scale.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Text2ScaleMouseUp);
            // 
            // Text1Scale
            // 
            this.Text1Scale.AutoSize = false;
            this.Text1Scale.BackColor = System.Drawing.Color.DimGray;
            this.Text1Scale.Location = new System.Drawing.Point(480, 92);
            this.Text1Scale.Maximum = 100;
            this.Text1Scale.Minimum = 30;
            this.Text1Scale.Name = "Text1Scale";
            this.Text1Scale.Size = new System.Drawing.Size(136, 28);
            this.Text1Scale.SmallChange = 10;
            this.Text1Scale.TabIndex = 159;
            this.Text1Scale.TickFrequency = 10;
            this.Text1Scale.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.Text1Scale.Value = 100;
            this.Text1Scale.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Text1ScaleMouseUp);
            // 
            // PlayResolutionLabel
            // 
            this.PlayResolutionLabel.BackColor = System.Drawing.Color.Transparent;
            this.PlayResolutionLabel.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PlayResolutionLabel.ForeColor = System.Drawing.Color.White;
            this.PlayResolutionLabel.Location = new System.Drawing.Point(515, 300);
            this.PlayResolutionLabel.Name = "PlayResolutionLabel";
            this.PlayResolutionLabel.Size = new System.Drawing.Size(117, 20);
            this.PlayResolutionLabel.TabIndex = 162;
            this.PlayResolutionLabel.Text = "Player Resolution";
            this.PlayResolutionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PlayerResolution
            // 
            this.PlayerResolution.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.PlayerResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PlayerResolution.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PlayerResolution.ForeColor = System.Drawing.Color.White;
            this.PlayerResolution.FormattingEnabled = true;
            this.PlayerResolution.Items.AddRange(new object[] {
            "Off",
            "Auto",
            "1280x720",
            "1920x1080i"});
            this.PlayerResolution.Location = new System.Drawing.Point(515, 329);
            this.PlayerResolution.Name = "PlayerResolution";
            this.PlayerResolution.Size = new System.Drawing.Size(117, 23);
            this.PlayerResolution.TabIndex = 161;
            // 
            // FieldOnOff1
            // 
            this.FieldOnOff1.Enabled = false;
            this.FieldOnOff1.ForeColor = System.Drawing.Color.White;
            this.FieldOnOff1.Location = new System.Drawing.Point(174, 18);
            this.FieldOnOff1.Name = "FieldOnOff1";
            this.FieldOnOff1.Size = new System.Drawing.Size(20, 24);
            this.FieldOnOff1.TabIndex = 0;
            this.FieldOnOff1.UseVisualStyleBackColor = true;
            // 
            // FieldText1
            // 
            this.FieldText1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.FieldText1.Enabled = false;
            this.FieldText1.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.FieldText1.ForeColor = System.Drawing.Color.White;
            this.FieldText1.Location = new System.Drawing.Point(194, 18);
            this.FieldText1.MaxLength = 40;
            this.FieldText1.Name = "FieldText1";
            this.FieldText1.Size = new System.Drawing.Size(96, 25);
            this.FieldText1.TabIndex = 138;
            this.FieldText1.Text = "Act";
            this.FieldText1.TextChanged += new System.EventHandler(this.FixTextFields);
            // 
            // FieldText2
            // 
            this.FieldText2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.FieldText2.Enabled = false;
            this.FieldText2.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.FieldText2.ForeColor = System.Drawing.Color.White;
            this.FieldText2.Location = new System.Drawing.Point(330, 18);
            this.FieldText2.MaxLength = 40;
            this.FieldText2.Name = "FieldText2";
            this.FieldText2.Size = new System.Drawing.Size(96, 25);
            this.FieldText2.TabIndex = 164;
            this.FieldText2.Text = "Scene";
            this.FieldText2.TextChanged += new System.EventHandler(this.FixTextFields);
            // 
            // FieldOnOff2
            // 
            this.FieldOnOff2.Enabled = false;
            this.FieldOnOff2.ForeColor = System.Drawing.Color.White;
            this.FieldOnOff2.Location = new System.Drawing.Point(310, 18);
            this.FieldOnOff2.Name = "FieldOnOff2";
            this.FieldOnOff2.Size = new System.Drawing.Size(20, 24);
            this.FieldOnOff2.TabIndex = 163;
            this.FieldOnOff2.UseVisualStyleBackColor = true;
            // 
            // FieldText3
            // 
            this.FieldText3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.FieldText3.Enabled = false;
            this.FieldText3.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.FieldText3.ForeColor = System.Drawing.Color.White;
            this.FieldText3.Location = new System.Drawing.Point(474, 18);
            this.FieldText3.MaxLength = 40;
            this.FieldText3.Name = "FieldText3";
            this.FieldText3.Size = new System.Drawing.Size(96, 25);
            this.FieldText3.TabIndex = 166;
            this.FieldText3.Text = "Take";
            this.FieldText3.TextChanged += new System.EventHandler(this.FixTextFields);
            // 
            // FieldOnOff3
            // 
            this.FieldOnOff3.Enabled = false;
            this.FieldOnOff3.ForeColor = System.Drawing.Color.White;
            this.FieldOnOff3.Location = new System.Drawing.Point(454, 18);
            this.FieldOnOff3.Name = "FieldOnOff3";
            this.FieldOnOff3.Size = new System.Drawing.Size(20, 24);
            this.FieldOnOff3.TabIndex = 165;
            this.FieldOnOff3.UseVisualStyleBackColor = true;
            // 
            // DefaultClipNaming
            // 
            this.DefaultClipNaming.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DefaultClipNaming.ForeColor = System.Drawing.Color.Black;
            this.DefaultClipNaming.Location = new System.Drawing.Point(597, 15);
            this.DefaultClipNaming.Name = "DefaultClipNaming";
            this.DefaultClipNaming.Size = new System.Drawing.Size(174, 28);
            this.DefaultClipNaming.TabIndex = 167;
            this.DefaultClipNaming.Text = "Default Clip Name Fields";
            this.DefaultClipNaming.UseVisualStyleBackColor = true;
            this.DefaultClipNaming.Visible = false;
            this.DefaultClipNaming.Click += new System.EventHandler(this.DefaultClipNamingClick);
            this.DefaultClipNaming.Paint += new System.Windows.Forms.PaintEventHandler(this.ButtonPaint);
            this.DefaultClipNaming.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseDown);
            this.DefaultClipNaming.MouseEnter += new System.EventHandler(this.ButtonMouseEnter);
            this.DefaultClipNaming.MouseLeave += new System.EventHandler(this.ButtonMouseLeave);
            this.DefaultClipNaming.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonMouseUp);
            // 
            // TemplateNaming
            // 
            this.TemplateNaming.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.TemplateNaming.ForeColor = System.Drawing.Color.White;
            this.TemplateNaming.Location = new System.Drawing.Point(10, 19);
            this.TemplateNaming.Name = "TemplateNaming";
            this.TemplateNaming.Size = new System.Drawing.Size(158, 22);
            this.TemplateNaming.TabIndex = 168;
            this.TemplateNaming.Text = "Use Template Naming";
            this.TemplateNaming.UseVisualStyleBackColor = true;
            this.TemplateNaming.CheckedChanged += new System.EventHandler(this.TemplateNamingCheckedChanged);
            // 
            // ResSel
            // 
            this.ResSel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.ResSel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ResSel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ResSel.ForeColor = System.Drawing.Color.White;
            this.ResSel.FormattingEnabled = true;
            this.ResSel.Items.AddRange(new object[] {
            "960x540 (default)",
            "Native Resolution"});
            this.ResSel.Location = new System.Drawing.Point(362, 329);
            this.ResSel.Name = "ResSel";
            this.ResSel.Size = new System.Drawing.Size(119, 23);
            this.ResSel.TabIndex = 169;
            this.ResSel.Visible = false;
            // 
            // RecResolutionLabel
            // 
            this.RecResolutionLabel.BackColor = System.Drawing.Color.Transparent;
            this.RecResolutionLabel.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RecResolutionLabel.ForeColor = System.Drawing.Color.White;
            this.RecResolutionLabel.Location = new System.Drawing.Point(362, 300);
            this.RecResolutionLabel.Name = "RecResolutionLabel";
            this.RecResolutionLabel.Size = new System.Drawing.Size(119, 20);
            this.RecResolutionLabel.TabIndex = 170;
            this.RecResolutionLabel.Text = "Record  Resolution";
            this.RecResolutionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.RecResolutionLabel.Visible = false;
            // 
            // ChanNameFirst
            // 
            this.ChanNameFirst.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.ChanNameFirst.ForeColor = System.Drawing.Color.White;
            this.ChanNameFirst.Location = new System.Drawing.Point(10, 54);
            this.ChanNameFirst.Name = "ChanNameFirst";
            this.ChanNameFirst.Size = new System.Drawing.Size(166, 22);
            this.ChanNameFirst.TabIndex = 171;
            this.ChanNameFirst.Text = "Channel Name in Front";
            this.ChanNameFirst.UseVisualStyleBackColor = true;
            // 
            // AppendDateTime
            // 
            this.AppendDateTime.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.AppendDateTime.ForeColor = System.Drawing.Color.White;
            this.AppendDateTime.Location = new System.Drawing.Point(310, 56);
            this.AppendDateTime.Name = "AppendDateTime";
            this.AppendDateTime.Size = new System.Drawing.Size(138, 22);
            this.AppendDateTime.TabIndex = 172;
            this.AppendDateTime.Text = "Append Date/Time";
            this.AppendDateTime.UseVisualStyleBackColor = true;
            // 
            // TemplateGroupBox
            // 
            this.TemplateGroupBox.Controls.Add(this.TemplateNaming);
            this.TemplateGroupBox.Controls.Add(this.FieldText1);
            this.TemplateGroupBox.Controls.Add(this.AppendDateTime);
            this.TemplateGroupBox.Controls.Add(this.FieldOnOff1);
            this.TemplateGroupBox.Controls.Add(this.ChanNameFirst);
            this.TemplateGroupBox.Controls.Add(this.FieldText3);
            this.TemplateGroupBox.Controls.Add(this.FieldOnOff2);
            this.TemplateGroupBox.Controls.Add(this.FieldText2);
            this.TemplateGroupBox.Controls.Add(this.DefaultClipNaming);
            this.TemplateGroupBox.Controls.Add(this.FieldOnOff3);
            this.TemplateGroupBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TemplateGroupBox.ForeColor = System.Drawing.Color.White;
            this.TemplateGroupBox.Location = new System.Drawing.Point(16, 370);
            this.TemplateGroupBox.Name = "TemplateGroupBox";
            this.TemplateGroupBox.Size = new System.Drawing.Size(791, 90);
            this.TemplateGroupBox.TabIndex = 173;
            this.TemplateGroupBox.TabStop = false;
            this.TemplateGroupBox.Text = "Clip Naming Template";
            // 
            // Setup
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.ClientSize = new System.Drawing.Size(829, 531);
            this.ControlBox = false;
            this.Controls.Add(this.TemplateGroupBox);
            this.Controls.Add(this.RecResolutionLabel);
            this.Controls.Add(this.ResSel);
            this.Controls.Add(this.PlayResolutionLabel);
            this.Controls.Add(this.PlayerResolution);
            this.Controls.Add(this.CompressionQuality);
            this.Controls.Add(this.WaterMarkGroup);
            this.Controls.Add(this.TimeCodeGroup);
            this.Controls.Add(this.ClipStoragePath);
            this.Controls.Add(this.SetClipStoragePath);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.ShowNetworkDrives);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.Ok);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.label9);
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(componentResourceManager.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Setup";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Setup";
            this.Load += new System.EventHandler(this.SetupLoad);
            this.Shown += new System.EventHandler(this.SetupShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SetupKeyDown);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.TimeCodeGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.WMOpacity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.WMScale)).EndInit();
            this.WaterMarkGroup.ResumeLayout(false);
            this.WaterMarkGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Text2Opacity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Text1Opacity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Text2Scale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Text1Scale)).EndInit();
            this.TemplateGroupBox.ResumeLayout(false);
            this.TemplateGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
