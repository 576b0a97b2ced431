/*
 * Runs a dialog that moves video clips between a visible list and a hidden list, renames clips and
 * deletes hidden ones. Hiding and unhiding first update ClipList. They then rename a clip's .mp4,
 * .jpg and .xml files by adding or removing a ".hidden" suffix. After each action FillClipDGs
 * rebuilds both grids and copies the selection from the parent MainForm's grid. Two panels sit
 * behind the grids as frames, and a LightBlue frame marks the list last clicked, which Ctrl+A
 * follows.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Screener
{
    public class ClipMaint : Form
    {
        /// <summary>
        /// Owning form, read for its selected clip and told to eject its player before a playing
        /// clip is hidden.
        /// </summary>
        private MainForm parent;
        private IContainer components;
        private Button DeleteClip;
        private Button Rename;
        private Button Exit;
        private Button Copy2Clipboard;
        private Button FromHide;
        private Button ToHide;
        private Label HideListLabel;
        private Label ClipListLvLabel;
        private DataGridView ClipListDG;
        private DataGridViewImageColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridView HideListDG;
        private DataGridViewImageColumn dataGridViewImageColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        /// <summary>
        /// Panel drawn just outside ClipListDG as a border. Its BackColor records which list is
        /// active: LightBlue after the clip list is clicked.
        /// </summary>
        private Panel ClipListFakePanel;
        private Panel HideListFakePanel;

        private string ProgramName = "";

        public ClipMaint(string Progname, MainForm prnt)
        {
            this.ProgramName = Progname;
            this.parent = prnt;
            InitializeComponent();
            // The wait cursor stays until FillClipDGs finishes after Shown.
            Cursor = Cursors.WaitCursor;
            Misc.SetDoubleBuffered(this.ClipListDG);
            Misc.SetDoubleBuffered(this.HideListDG);
        }

        private void ClipMaintLoad(object sender, EventArgs e)
        {
            ClipListDG.RowTemplate.Height = 56;
            HideListDG.RowTemplate.Height = 56;
            // ClipListFakePanel gets no color here and takes the form's dark color. It is
            // therefore not LightBlue, so Ctrl+A acts on the hide list until the clip list is
            // clicked.
            HideListFakePanel.BackColor = Color.FromArgb(48, 48, 48);
            // The clip frame extends 2 pixels past each grid edge and the hide frame 4. Both
            // panels are added to Controls after the grids, so they sit behind them and show only
            // as borders.
            ClipListFakePanel.Left = ClipListDG.Left - 2;
            ClipListFakePanel.Top = ClipListDG.Top - 2;
            ClipListFakePanel.Width = ClipListDG.Width + 4;
            ClipListFakePanel.Height = ClipListDG.Height + 4;
            HideListFakePanel.Left = HideListDG.Left - 4;
            HideListFakePanel.Top = HideListDG.Top - 4;
            HideListFakePanel.Width = HideListDG.Width + 8;
            HideListFakePanel.Height = HideListDG.Height + 8;
        }

        private void FillClipDGs()
        {
            // The form is disabled during filling so clicks cannot reach half-built grids.
            Enabled = false;
            Cursor = Cursors.WaitCursor;
            Misc.FillClipDG(this.ClipListDG, false);
            Misc.FillClipDG(this.HideListDG, true);
            if (HideListDG.Rows.Count == 0)
            {
                HideListLabel.Text = "Hide List";
            }
            else
            {
                // With 3 hidden rows the label reads "Hide List (3 Clips)".
                HideListLabel.Text = "Hide List (" + HideListDG.Rows.Count.ToString() + " Clips)";
            }
            // The form is re-enabled before the selection step, so an exception there cannot leave
            // it disabled.
            Enabled = true;
            try
            {
                // If the parent grid has no selected row, SelectedRows[0] throws. The empty catch
                // then skips the selection sync.
                var index = parent.ClipListDG.SelectedRows[0].Index;
                if (index > -1)
                {
                    var clipName = Misc.GetClipNameFromDG(parent.ClipListDG, index);
                    if (!string.IsNullOrEmpty(clipName))
                    {
                        // The clip is matched by name, not by index, because the two grids need
                        // not list clips in the same order.
                        index = Misc.FindClipInDG(this.ClipListDG, clipName);
                        Misc.DGSelectItem(this.ClipListDG, index);
                    }
                }
            }
            catch
            {
            }
            Cursor = Cursors.Default;
        }

        private void ClipMaintShown(object sender, EventArgs e)
        {
            // Filling runs on Shown rather than Load, so the window is already visible while the
            // grids are built.
            FillClipDGs();
        }

        private void ClipMaintKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }

            if (e.Control && e.KeyCode == Keys.A)
            {
                // LightBlue on the clip frame means the clip list was clicked last. Otherwise
                // Ctrl+A selects the hide list.
                if (ClipListFakePanel.BackColor == Color.LightBlue)
                {
                    Misc.SelectAllDG(ClipListDG);
                    Misc.SelectNoneDG(HideListDG);
                }
                else
                {
                    Misc.SelectAllDG(HideListDG);
                    Misc.SelectNoneDG(ClipListDG);
                }
            }
        }

        private void ClipMaintPaint(object sender, PaintEventArgs e)
        {
            Misc.DrawFormBg(e.Graphics, this);
        }

        private void ExitClick(object sender, EventArgs e)
        {
            Close();
        }

        private void Copy2ClipboardClick(object sender, EventArgs e)
        {
        }

        private void ClipListDGCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            Misc.ClipListDGCellPainting(sender, e);
        }

        private void HideListDGCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            Misc.ClipListDGCellPainting(sender, e);
        }

        private void ToHideClick(object sender, EventArgs e)
        {
            // Without a storage root no file path can be built, so nothing is hidden.
            if (string.IsNullOrEmpty(Misc.gStorageRoot))
            {
                return;
            }
            Cursor = Cursors.WaitCursor;
            ClipListDG.Enabled = false;
            HideListDG.Enabled = false;
            foreach (DataGridViewRow dataGridViewRow in ClipListDG.SelectedRows)
            {
                var index = dataGridViewRow.Index;
                var clipName = Misc.GetClipNameFromDG(this.ClipListDG, index);
                // Clips for which Misc.IsFileNameInRecord returns true are left untouched.
                if (!string.IsNullOrEmpty(clipName) && !Misc.IsFileNameInRecord(clipName))
                {
                    var path = Misc.gStorageRoot + clipName;
                    if (File.Exists(path))
                    {
                        // Extensions are cleared on both sides, so the player's clip matches this
                        // path whatever its suffix.
                        if (Misc.ClearExt(VLcPlayer.ClipName) == Misc.ClearExt(path))
                        {
                            parent.EjectPlayer(true);
                        }

                        // ClipList is updated before any file is renamed.
                        ClipList.Hide(clipName);
                        // After this rename path still names the unhidden .mp4, so the Replace
                        // calls below build the sibling names, e.g. "a.mp4" -> "a.jpg" -> "a.xml",
                        // each gaining ".hidden".
                        Misc.gFiles.RenameFile(path, path + ".hidden");
                        path = path.Replace(".mp4", ".jpg");
                        Misc.gFiles.RenameFile(path, path + ".hidden");
                        path = path.Replace(".jpg", ".xml");
                        Misc.gFiles.RenameFile(path, path + ".hidden");
                    }
                }
            }

            // FillClipDGs restores the default cursor set above.
            FillClipDGs();
            Exit.Enabled = true;
            Rename.Enabled = true;
            DeleteClip.Enabled = true;
            ClipListDG.Enabled = true;
            HideListDG.Enabled = true;
            Refresh();
        }

        private void FromHideClick(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            ClipListDG.Enabled = false;
            HideListDG.Enabled = false;
            foreach (DataGridViewRow dataGridViewRow in HideListDG.SelectedRows)
            {
                var index = dataGridViewRow.Index;
                var clipName = Misc.GetClipNameFromDG(this.HideListDG, index);
                // Clips for which Misc.IsFileNameInRecord returns true are left untouched.
                if (!string.IsNullOrEmpty(clipName) && !Misc.IsFileNameInRecord(clipName))
                {
                    var path = Misc.gStorageRoot + clipName;
                    if (File.Exists(path))
                    {
                        ClipList.UnHide(clipName);
                        // When the listed name is "a.mp4.hidden", this yields "a.mp4", and the
                        // Replace calls below turn the path into "a.jpg.hidden" and
                        // "a.xml.hidden", each renamed without ".hidden".
                        Misc.gFiles.RenameFile(path, path.Replace(".hidden", ""));
                        path = path.Replace(".mp4", ".jpg");
                        Misc.gFiles.RenameFile(path, path.Replace(".hidden", ""));
                        path = path.Replace(".jpg", ".xml");
                        Misc.gFiles.RenameFile(path, path.Replace(".hidden", ""));
                    }
                }
            }

            FillClipDGs();
            Exit.Enabled = true;
            Rename.Enabled = true;
            DeleteClip.Enabled = true;
            HideListDG.Enabled = true;
            ClipListDG.Enabled = true;
            Refresh();
            if (HideListDG.Rows.Count == 0)
            {
                return;
            }

            if (HideListDG.SelectedRows == null)
            {
                return;
            }

            // The Delete button is shown again only while the hide list still has rows.
            DeleteClip.Visible = true;
        }

        private void DeleteClipClick(object sender, EventArgs e)
        {
            if (HideListDG.Rows.Count == 0)
            {
                return;
            }
            var answer = MessageBox.Show("Delete Selected Clip(s)?", "Screener", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            // Pending messages are processed so the form repaints where the message box was.
            Application.DoEvents();
            if (answer != DialogResult.Yes) return;
            Cursor = Cursors.WaitCursor;
            var clipname = "";
            foreach (DataGridViewRow dataGridViewRow in HideListDG.SelectedRows)
            {
                var index = dataGridViewRow.Index;
                clipname = Misc.GetClipNameFromDG(this.HideListDG, index);
                if (!string.IsNullOrEmpty(clipname))
                {
                    clipname = Misc.gStorageRoot + clipname;
                    if (File.Exists(clipname))
                    {
                        // The lambda captures clipname, which the next iteration reassigns.
                        // Waiting for each task before moving on makes each delete see its own
                        // name and makes deletes run one at a time.
                        var deleteTask = Task.Run(() => DeleteClipWork(clipname));
                        Thread.Sleep(100);
                        deleteTask.Wait();
                    }
                }
            }

            // The hide grid is emptied at once, then the clip scan and FillClipDGs rebuild both
            // grids from the files left on disk.
            HideListDG.Rows.Clear();
            DeleteClip.Visible = false;
            var scanTask = Task.Run(() =>
            {
                Misc.gParent.GetDaClips();
            });
            Thread.Sleep(100);
            scanTask.Wait();
            Cursor = Cursors.Default;
            FillClipDGs();
        }

        private void RenameClick(object sender, EventArgs e)
        {
            DeleteClip.Visible = false;
            // Misc.RenameClip acts only on the clip grid. Afterwards ClipList is cleared and both
            // "*.mp4" and "*.mp4.hidden" are rescanned before refilling.
            Misc.RenameClip(this.ClipListDG);
            ClipList.ClearAll();
            Misc.gFiles.FillFilesNew(Misc.gStorageRoot, "*.mp4");
            Misc.gFiles.FillFilesNew(Misc.gStorageRoot, "*.mp4.hidden");
            FillClipDGs();
        }

        private void ButtonPaint(object sender, PaintEventArgs e)
        {
            var button = (Button)sender;
            // Tag holds the drawing state: 0 normal, 1 hover, 2 pressed. Tag is null before the
            // first mouse event, and Convert.ToInt32 turns null into 0.
            Misc.DrawDefaultButton(button, e.Graphics, button.Text, Convert.ToInt32(button.Tag), button.Font);
        }

        private void ButtonMouseEnter(object sender, EventArgs e)
        {
            var button = (Button)sender;
            button.Tag = 1;
            button.Invalidate();
        }

        private void ButtonMouseLeave(object sender, EventArgs e)
        {
            var button = (Button)sender;
            button.Tag = 0;
            button.Invalidate();
        }

        private void ButtonMouseDown(object sender, MouseEventArgs e)
        {
            var button = (Button)sender;
            button.Tag = 2;
            button.Invalidate();
        }

        private void ButtonMouseUp(object sender, MouseEventArgs e)
        {
            var button = (Button)sender;
            // Releasing the button returns it to hover, since the pointer is still over it.
            button.Tag = 1;
            button.Invalidate();
        }

        private static void DeleteClipWork(string filename)
        {
            // Any ".hidden" is removed from what ClearExt returns, and each of the three suffixes
            // is then appended. For "a.mp4.hidden" this gives "a.mp4.hidden", "a.xml.hidden" and
            // "a.jpg.hidden".
            var basePath = Misc.ClearExt(filename).Replace(".hidden", "");
            Misc.DeleteFileRecycle(basePath + ".mp4.hidden");
            Misc.DeleteFileRecycle(basePath + ".xml.hidden");
            Misc.DeleteFileRecycle(basePath + ".jpg.hidden");
        }

        private void HideListDGMouseDown(object sender, MouseEventArgs e)
        {
            // Clicking the hide list makes its frame LightBlue and clears the clip selection, so
            // actions see only one list's selection.
            DeleteClip.Visible = true;
            ClipListFakePanel.BackColor = Color.FromArgb(48, 48, 48);
            HideListFakePanel.BackColor = Color.LightBlue;
            Misc.SelectNoneDG(ClipListDG);
        }

        private void CliplistDGMouseDown(object sender, MouseEventArgs e)
        {
            // Clicking the clip list hides Delete, because deletion works only on hidden clips.
            DeleteClip.Visible = false;
            ClipListFakePanel.BackColor = Color.LightBlue;
            HideListFakePanel.BackColor = Color.FromArgb(48, 48, 48);
            Misc.SelectNoneDG(HideListDG);
        }

        private void FromHideMouseEnter(object sender, EventArgs e)
        {
        }

        private void SortClick(object sender, EventArgs e)
        {
            ClipList.SortList();
        }

        protected override void Dispose(bool disposing)
        {
            // Releases designer-created components before the base form cleans up.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The panel positions and sizes here are replaced in ClipMaintLoad. The order of
        /// Controls.Add sets z-order: controls added earlier are drawn on top.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ClipMaint));
            ClipListLvLabel = new Label();
            HideListLabel = new Label();
            ToHide = new Button();
            FromHide = new Button();
            Copy2Clipboard = new Button();
            Exit = new Button();
            Rename = new Button();
            DeleteClip = new Button();
            ClipListDG = new DataGridView();
            Column1 = new DataGridViewImageColumn();
            Column2 = new DataGridViewTextBoxColumn();
            HideListDG = new DataGridView();
            dataGridViewImageColumn1 = new DataGridViewImageColumn();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            ClipListFakePanel = new Panel();
            HideListFakePanel = new Panel();
            ((ISupportInitialize)ClipListDG).BeginInit();
            ((ISupportInitialize)HideListDG).BeginInit();
            SuspendLayout();
            // 
            // ClipListLvLabel
            // 
            ClipListLvLabel.BackColor = Color.Transparent;
            ClipListLvLabel.Font = new Font("Segoe UI", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            ClipListLvLabel.ForeColor = Color.White;
            ClipListLvLabel.Location = new Point(12, 8);
            ClipListLvLabel.Name = "ClipListLvLabel";
            ClipListLvLabel.Size = new Size(505, 20);
            ClipListLvLabel.TabIndex = 83;
            ClipListLvLabel.Text = "Clip List";
            ClipListLvLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // HideListLabel
            // 
            HideListLabel.BackColor = Color.Transparent;
            HideListLabel.Font = new Font("Segoe UI", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            HideListLabel.ForeColor = Color.White;
            HideListLabel.Location = new Point(582, 6);
            HideListLabel.Name = "HideListLabel";
            HideListLabel.Size = new Size(509, 20);
            HideListLabel.TabIndex = 85;
            HideListLabel.Text = "Hide List";
            HideListLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // ToHide
            // 
            ToHide.Font = new Font("Webdings", 18f, FontStyle.Regular, GraphicsUnit.Point, 2);
            ToHide.ForeColor = Color.Black;
            ToHide.Location = new Point(524, 60);
            ToHide.Name = "ToHide";
            ToHide.Size = new Size(50, 34);
            ToHide.TabIndex = 86;
            ToHide.Text = "4";
            ToHide.UseVisualStyleBackColor = true;
            ToHide.Click += ToHideClick;
            ToHide.Paint += ButtonPaint;
            ToHide.MouseDown += ButtonMouseDown;
            ToHide.MouseEnter += ButtonMouseEnter;
            ToHide.MouseLeave += ButtonMouseLeave;
            ToHide.MouseUp += ButtonMouseUp;
            // 
            // FromHide
            // 
            FromHide.Font = new Font("Webdings", 18f, FontStyle.Regular, GraphicsUnit.Point, 2);
            FromHide.ForeColor = Color.Black;
            FromHide.Location = new Point(524, 146);
            FromHide.Name = "FromHide";
            FromHide.Size = new Size(50, 34);
            FromHide.TabIndex = 87;
            FromHide.Text = "3";
            FromHide.UseVisualStyleBackColor = true;
            FromHide.Click += FromHideClick;
            FromHide.Paint += ButtonPaint;
            FromHide.MouseDown += ButtonMouseDown;
            FromHide.MouseEnter += ButtonMouseEnter;
            FromHide.MouseLeave += ButtonMouseLeave;
            FromHide.MouseUp += ButtonMouseUp;
            // 
            // Copy2Clipboard
            // 
            Copy2Clipboard.Font = new Font("Segoe UI", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            Copy2Clipboard.ForeColor = Color.Black;
            Copy2Clipboard.Location = new Point(439, 336);
            Copy2Clipboard.Name = "Copy2Clipboard";
            Copy2Clipboard.Size = new Size(78, 45);
            Copy2Clipboard.TabIndex = 89;
            Copy2Clipboard.Text = "Copy to Clipboard";
            Copy2Clipboard.UseVisualStyleBackColor = true;
            Copy2Clipboard.Visible = false;
            Copy2Clipboard.Click += Copy2ClipboardClick;
            Copy2Clipboard.Paint += ButtonPaint;
            Copy2Clipboard.MouseDown += ButtonMouseDown;
            Copy2Clipboard.MouseEnter += ButtonMouseEnter;
            Copy2Clipboard.MouseLeave += ButtonMouseLeave;
            Copy2Clipboard.MouseUp += ButtonMouseUp;
            // 
            // Exit
            // 
            Exit.Font = new Font("Segoe UI", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            Exit.ForeColor = Color.Black;
            Exit.Location = new Point(936, 336);
            Exit.Name = "Exit";
            Exit.Size = new Size(78, 45);
            Exit.TabIndex = 90;
            Exit.Text = "Exit";
            Exit.UseVisualStyleBackColor = true;
            Exit.Click += ExitClick;
            Exit.Paint += ButtonPaint;
            Exit.MouseDown += ButtonMouseDown;
            Exit.MouseEnter += ButtonMouseEnter;
            Exit.MouseLeave += ButtonMouseLeave;
            Exit.MouseUp += ButtonMouseUp;
            // 
            // Rename
            // 
            Rename.Font = new Font("Segoe UI", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            Rename.ForeColor = Color.Black;
            Rename.Location = new Point(8, 336);
            Rename.Name = "Rename";
            Rename.Size = new Size(78, 45);
            Rename.TabIndex = 107;
            Rename.Text = "Rename";
            Rename.UseVisualStyleBackColor = true;
            Rename.Click += RenameClick;
            Rename.Paint += ButtonPaint;
            Rename.MouseDown += ButtonMouseDown;
            Rename.MouseEnter += ButtonMouseEnter;
            Rename.MouseLeave += ButtonMouseLeave;
            Rename.MouseUp += ButtonMouseUp;
            // 
            // DeleteClip
            // 
            DeleteClip.Font = new Font("Segoe UI", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            DeleteClip.ForeColor = Color.Black;
            DeleteClip.Location = new Point(579, 336);
            DeleteClip.Name = "DeleteClip";
            DeleteClip.Size = new Size(78, 45);
            DeleteClip.TabIndex = 108;
            DeleteClip.Text = "Delete Clip";
            DeleteClip.UseVisualStyleBackColor = true;
            DeleteClip.Click += DeleteClipClick;
            DeleteClip.Paint += ButtonPaint;
            DeleteClip.MouseDown += ButtonMouseDown;
            DeleteClip.MouseEnter += ButtonMouseEnter;
            DeleteClip.MouseLeave += ButtonMouseLeave;
            DeleteClip.MouseUp += ButtonMouseUp;
            // 
            // ClipListDG
            // 
            ClipListDG.AllowUserToAddRows = false;
            ClipListDG.AllowUserToDeleteRows = false;
            ClipListDG.BackgroundColor = Color.FromArgb(64, 64, 64);
            ClipListDG.BorderStyle = BorderStyle.None;
            ClipListDG.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            ClipListDG.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            ClipListDG.ColumnHeadersVisible = false;
            ClipListDG.Columns.AddRange(new DataGridViewColumn[] { Column1, Column2 });
            ClipListDG.Location = new Point(8, 31);
            ClipListDG.Name = "ClipListDG";
            ClipListDG.ReadOnly = true;
            ClipListDG.RowHeadersVisible = false;
            ClipListDG.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            ClipListDG.ShowCellErrors = false;
            ClipListDG.ShowCellToolTips = false;
            ClipListDG.ShowEditingIcon = false;
            ClipListDG.ShowRowErrors = false;
            ClipListDG.Size = new Size(509, 291);
            ClipListDG.TabIndex = 179;
            ClipListDG.CellPainting += ClipListDGCellPainting;
            ClipListDG.MouseDown += CliplistDGMouseDown;
            // 
            // Column1
            // 
            Column1.HeaderText = "Column1";
            Column1.Name = "Column1";
            Column1.ReadOnly = true;
            Column1.Width = 95;
            // 
            // Column2
            // 
            Column2.HeaderText = "Column2";
            Column2.Name = "Column2";
            Column2.ReadOnly = true;
            Column2.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column2.Width = 600;
            // 
            // HideListDG
            // 
            HideListDG.AllowUserToAddRows = false;
            HideListDG.AllowUserToDeleteRows = false;
            HideListDG.BackgroundColor = Color.FromArgb(64, 64, 64);
            HideListDG.BorderStyle = BorderStyle.None;
            HideListDG.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            HideListDG.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            HideListDG.ColumnHeadersVisible = false;
            HideListDG.Columns.AddRange(new DataGridViewColumn[] { dataGridViewImageColumn1, dataGridViewTextBoxColumn1 });
            HideListDG.Location = new Point(582, 29);
            HideListDG.Name = "HideListDG";
            HideListDG.ReadOnly = true;
            HideListDG.RowHeadersVisible = false;
            HideListDG.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            HideListDG.ShowCellErrors = false;
            HideListDG.ShowCellToolTips = false;
            HideListDG.ShowEditingIcon = false;
            HideListDG.ShowRowErrors = false;
            HideListDG.Size = new Size(515, 291);
            HideListDG.TabIndex = 180;
            HideListDG.CellPainting += HideListDGCellPainting;
            HideListDG.MouseDown += HideListDGMouseDown;
            // 
            // dataGridViewImageColumn1
            // 
            dataGridViewImageColumn1.HeaderText = "Column1";
            dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            dataGridViewImageColumn1.ReadOnly = true;
            dataGridViewImageColumn1.Width = 95;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.HeaderText = "Column2";
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            dataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn1.Width = 600;
            // 
            // ClipListFakePanel
            // 
            ClipListFakePanel.BorderStyle = BorderStyle.Fixed3D;
            ClipListFakePanel.Location = new Point(194, 146);
            ClipListFakePanel.Name = "ClipListFakePanel";
            ClipListFakePanel.Size = new Size(192, 120);
            ClipListFakePanel.TabIndex = 181;
            // 
            // HideListFakePanel
            // 
            HideListFakePanel.BorderStyle = BorderStyle.Fixed3D;
            HideListFakePanel.Location = new Point(610, 197);
            HideListFakePanel.Name = "HideListFakePanel";
            HideListFakePanel.Size = new Size(20, 16);
            HideListFakePanel.TabIndex = 182;
            // 
            // ClipMaint
            // 
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(48, 48, 48);
            ClientSize = new Size(1117, 402);
            Controls.Add(HideListDG);
            Controls.Add(ClipListDG);
            Controls.Add(HideListFakePanel);
            Controls.Add(ClipListFakePanel);
            Controls.Add(DeleteClip);
            Controls.Add(Rename);
            Controls.Add(Exit);
            Controls.Add(Copy2Clipboard);
            Controls.Add(FromHide);
            Controls.Add(ToHide);
            Controls.Add(ClipListLvLabel);
            Controls.Add(HideListLabel);
            Font = new Font("Segoe UI", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.Fixed3D;
            Icon = (Icon)resources.GetObject("$this.Icon");
            KeyPreview = true;
            Margin = new Padding(3, 4, 3, 4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ClipMaint";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Clip Maintenance";
            Load += ClipMaintLoad;
            Shown += ClipMaintShown;
            Paint += ClipMaintPaint;
            KeyDown += ClipMaintKeyDown;
            ((ISupportInitialize)ClipListDG).EndInit();
            ((ISupportInitialize)HideListDG).EndInit();
            ResumeLayout(false);
        }
    }
}
