/*
 * Shows a dialog that lists NDI sources and reports which one the user picks. The constructor
 * stores the current name, builds the controls, then fills the list from NDISources, preselecting
 * the current source if it is listed. OK, Enter and double-click on an item all go through Pick.
 * Cancel and Escape clear the choice. Both paths close the form with a matching DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Screener
{
    /// <summary>
    /// Picks an NDI source from those found on the network. SelSource holds the exact NDI name on
    /// OK or double-click and stays null on Cancel, which Setup reads as "keep the old source".
    /// </summary>
    public class NDISourcesChoose : Form
    {
        public string SelSource;

        private readonly string CurrentSource;
        private ListBox SourceList;
        private Button Ok;
        private Button Cancel;

        public NDISourcesChoose(string currentSourceName)
        {
            CurrentSource = currentSourceName;
            // This must run before FillList, which reads SourceList and would otherwise find it
            // null.
            InitializeComponent();
            FillList();
        }

        /// <summary>
        /// Lists the current sources by the same name NDISources.GetSourceIndex compares with, and
        /// selects the one in use.
        /// </summary>
        private void FillList()
        {
            Cursor = Cursors.WaitCursor;
            SourceList.Items.Clear();
            NDISources.GetSources();
            foreach (var s in NDISources.SourceList)
            {
                SourceList.Items.Add(Misc.Utf82String(s.p_ndi_name, 0));
            }
            if (!string.IsNullOrEmpty(CurrentSource))
            {
                // IndexOf returns -1 when the current source is no longer listed, and setting
                // SelectedIndex to -1 leaves nothing selected.
                SourceList.SelectedIndex = SourceList.Items.IndexOf(CurrentSource);
            }
            Cursor = Cursors.Default;
        }

        private void Pick()
        {
            // Nothing selected leaves SelSource null, so the old source is kept.
            SelSource = SourceList.SelectedItem as string;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OkClick(object sender, EventArgs e)
        {
            Pick();
        }

        private void SourceListDoubleClick(object sender, EventArgs e)
        {
            // A double-click on empty space below the items leaves SelectedIndex at -1, so the
            // dialog stays open.
            if (SourceList.SelectedIndex >= 0)
            {
                Pick();
            }
        }

        private void CancelClick(object sender, EventArgs e)
        {
            SelSource = null;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private Button MakeButton(string text, int x, EventHandler click)
        {
            Button b = new Button();
            b.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            // Both buttons sit at y 262, below the list's bottom edge at 250 (12+238). Cancel's x
            // of 278 plus its width of 70 gives 348, which lines up with the list's right edge
            // (12+336).
            b.Location = new Point(x, 262);
            b.Size = new Size(70, 35);
            b.Text = text;
            b.UseVisualStyleBackColor = true;
            b.Click += click;
            // The shared owner-drawn look of Setup's buttons.
            b.Paint += Misc.ButtonPaint;
            b.MouseEnter += Misc.ButtonMouseEnter;
            b.MouseLeave += Misc.ButtonMouseLeave;
            b.MouseDown += Misc.ButtonMouseDown;
            b.MouseUp += Misc.ButtonMouseUp;
            Controls.Add(b);
            return b;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            SourceList = new ListBox();
            SourceList.BackColor = Color.FromArgb(32, 32, 32);
            SourceList.ForeColor = Color.White;
            SourceList.BorderStyle = BorderStyle.FixedSingle;
            SourceList.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            SourceList.IntegralHeight = false;
            SourceList.Location = new Point(12, 12);
            SourceList.Size = new Size(336, 238);
            SourceList.DoubleClick += SourceListDoubleClick;
            Controls.Add(SourceList);

            Ok = MakeButton("Ok", 12, OkClick);
            Cancel = MakeButton("Cancel", 278, CancelClick);

            AcceptButton = Ok;
            CancelButton = Cancel;
            BackColor = Color.FromArgb(48, 48, 48);
            ForeColor = Color.White;
            ClientSize = new Size(360, 309);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "NDI Sources";
            ResumeLayout(false);
        }
    }
}
