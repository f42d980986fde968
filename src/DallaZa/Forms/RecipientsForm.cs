/*
 * Edits a grid of recipients (name, address, PIN), with one shared PIN box, and can save the grid
 * to the web service as a named list. Callers set Recipients before showing the form and read it
 * back afterwards. Each row's Tag keeps the RecipientWrapper it was built from, so Type, ID and
 * Description carry over while name, address and PIN come from the cells. PINEnabled switches the
 * PIN box and the PIN column together. Saving blocks the UI thread on a web service call and
 * reports errors taken either from the reply or from the client's last error.
 */
using DallaZa.WebService;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DallaZa
{
    public class RecipientsForm : Form
    {
        public RecipientsForm()
        {
            InitializeComponent();
            this.Icon = AddinSettings.LogoIcon;
            this.ApplyLanguage();
        }

        public void ApplyLanguage()
        {
            this.Text = strings.RecipientsTitle;
            this.columnName.HeaderText = strings.ColumnName;
            this.columnAddress.HeaderText = strings.ColumnAddress;
            this.columnPIN.HeaderText = strings.ColumnPIN;
            this.labelPIN.Text = strings.LabelPINForAll;
            this.labelListName.Text = strings.LabelListName;
            this.buttonSaveList.Text = strings.ButtonSaveAsList;
            this.buttonOK.Text = strings.ButtonOK;
            this.buttonCancel.Text = strings.ButtonCancel;
        }

        /// <summary>
        /// Read only in OnShown, so it must be set before the form is shown, and it has no effect
        /// while the PIN box is disabled.
        /// </summary>
        public bool FocusPIN { get; set; }

        public string PIN
        {
            // The getter returns trimmed text; the setter turns null into an empty box.
            get { return tbPIN.Text.Trim(); }
            set { tbPIN.Text = value == null ? string.Empty : value; }
        }

        public bool PINEnabled
        {
            get { return tbPIN.Enabled; }
            set
            {
                tbPIN.Enabled = value;
                labelPIN.Enabled = value;
                columnPIN.ReadOnly = !value;
                // Marking the column ReadOnly does not change how it looks, so its background is
                // greyed to match the disabled PIN box.
                columnPIN.DefaultCellStyle.BackColor = value ? SystemColors.Window : SystemColors.Control;
            }
        }

        public List<RecipientWrapper> Recipients
        {
            get
            {
                // Commits the cell being edited; without this, text still in the active cell would
                // be missing from the list.
                grid.EndEdit();
                List<RecipientWrapper> list = new List<RecipientWrapper>();
                foreach (DataGridViewRow row in grid.Rows)
                {
                    string address = cellText(row, columnAddress);
                    // The placeholder new row and any row without an address are skipped, so a row
                    // that holds only a name or a PIN is silently dropped.
                    if (row.IsNewRow || address.Length == 0)
                        continue;
                    RecipientWrapper old = row.Tag as RecipientWrapper;
                    RecipientWrapper recipient = new RecipientWrapper();
                    recipient.Name = cellText(row, columnName);
                    recipient.Address = address;
                    recipient.PIN = cellText(row, columnPIN);
                    // Rows the user typed in have no Tag, so they get RecipientType.To and a null
                    // ID and Description.
                    recipient.Type = old != null ? old.Type : RecipientType.To;
                    recipient.ID = old != null ? old.ID : null;
                    recipient.Description = old != null ? old.Description : null;
                    list.Add(recipient);
                }
                return list;
            }
            set
            {
                grid.Rows.Clear();
                if (value == null)
                    return;
                foreach (RecipientWrapper recipient in value)
                {
                    // The values follow the column order set in InitializeComponent (name,
                    // address, PIN); the original wrapper goes in Tag for the getter.
                    int index = grid.Rows.Add(recipient.Name, recipient.Address, recipient.PIN);
                    grid.Rows[index].Tag = recipient;
                }
            }
        }

        private static string cellText(DataGridViewRow row, DataGridViewColumn column)
        {
            // An empty cell gives an empty string, never null, and every other value is trimmed.
            object value = row.Cells[column.Index].Value;
            return value == null ? string.Empty : value.ToString().Trim();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (FocusPIN && tbPIN.Enabled)
                tbPIN.Focus();
        }

        private void buttonSaveList_Click(object sender, EventArgs e)
        {
            string name = tbListName.Text.Trim();
            if (name.Length == 0)
            {
                Messages.ShowWarning(strings.WarningEmptyListName);
                tbListName.Focus();
                return;
            }
            // This reuses the getter, so rows without an address are already excluded; a count of
            // 0 means no row had an address.
            List<RecipientWrapper> recipients = this.Recipients;
            if (recipients.Count == 0)
            {
                Messages.ShowWarning(strings.WarningNoRecipients);
                return;
            }
            RecipientsListResult result = null;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // This is a synchronous call on the UI thread; an exception is logged and leaves
                // result null, which the check below reports as a failure.
                result = WebServiceClient.SetRecipientsList(name, recipients);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("RecipientsForm.buttonSaveList_Click", ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
            // A failure is one of three cases: no reply, a reply without recipient_list, or one
            // whose errors are set. The details come from those errors if present, otherwise from
            // GetLastError, and an empty detail leaves only the generic message.
            if (result == null || result.recipient_list == null || result.recipient_list.errors != null)
            {
                string details = result != null && result.recipient_list != null && result.recipient_list.errors != null
                    ? Utils.GetStringErrorFromJSONError(result.recipient_list.errors) : WebServiceClient.GetLastError();
                Messages.ShowWarning(string.IsNullOrEmpty(details) ? strings.ErrorSaveList : strings.ErrorSaveList + Environment.NewLine + details);
                return;
            }
            // On success the grid is left unchanged; only the list name is cleared, ready for the
            // next save.
            labelStatus.Text = string.Format(strings.InfoListSavedFormat, name);
            tbListName.Text = string.Empty;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.grid = new DataGridView();
            this.columnName = new DataGridViewTextBoxColumn();
            this.columnAddress = new DataGridViewTextBoxColumn();
            this.columnPIN = new DataGridViewTextBoxColumn();
            this.labelPIN = new Label();
            this.tbPIN = new TextBox();
            this.labelListName = new Label();
            this.tbListName = new TextBox();
            this.buttonSaveList = new Button();
            this.labelStatus = new Label();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            ((ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.grid.BackgroundColor = SystemColors.Window;
            this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grid.Columns.AddRange(new DataGridViewColumn[] { this.columnName, this.columnAddress, this.columnPIN });
            this.grid.Location = new Point(12, 12);
            this.grid.Name = "grid";
            this.grid.RowHeadersWidth = 24;
            this.grid.Size = new Size(536, 236);
            this.grid.TabIndex = 0;
            // 
            // columnName
            // 
            this.columnName.FillWeight = 35F;
            this.columnName.HeaderText = "Name";
            this.columnName.Name = "columnName";
            // 
            // columnAddress
            // 
            this.columnAddress.FillWeight = 45F;
            this.columnAddress.HeaderText = "Email address";
            this.columnAddress.Name = "columnAddress";
            // 
            // columnPIN
            // 
            this.columnPIN.FillWeight = 20F;
            this.columnPIN.HeaderText = "PIN";
            this.columnPIN.Name = "columnPIN";
            // 
            // labelPIN
            // 
            this.labelPIN.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelPIN.AutoSize = true;
            this.labelPIN.Location = new Point(12, 263);
            this.labelPIN.Name = "labelPIN";
            this.labelPIN.TabIndex = 1;
            // 
            // tbPIN
            // 
            this.tbPIN.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.tbPIN.Location = new Point(200, 260);
            this.tbPIN.Name = "tbPIN";
            this.tbPIN.Size = new Size(120, 22);
            this.tbPIN.TabIndex = 2;
            // 
            // labelListName
            // 
            this.labelListName.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelListName.AutoSize = true;
            this.labelListName.Location = new Point(12, 295);
            this.labelListName.Name = "labelListName";
            this.labelListName.TabIndex = 3;
            // 
            // tbListName
            // 
            this.tbListName.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.tbListName.Location = new Point(200, 292);
            this.tbListName.Name = "tbListName";
            this.tbListName.Size = new Size(190, 22);
            this.tbListName.TabIndex = 4;
            // 
            // buttonSaveList
            // 
            this.buttonSaveList.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.buttonSaveList.Location = new Point(396, 290);
            this.buttonSaveList.Name = "buttonSaveList";
            this.buttonSaveList.Size = new Size(152, 26);
            this.buttonSaveList.TabIndex = 5;
            this.buttonSaveList.UseVisualStyleBackColor = true;
            this.buttonSaveList.Click += new EventHandler(this.buttonSaveList_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelStatus.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelStatus.Location = new Point(12, 334);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(360, 18);
            this.labelStatus.TabIndex = 6;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(382, 330);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(80, 26);
            this.buttonOK.TabIndex = 7;
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(468, 330);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(80, 26);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // RecipientsForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(560, 368);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.labelPIN);
            this.Controls.Add(this.tbPIN);
            this.Controls.Add(this.labelListName);
            this.Controls.Add(this.tbListName);
            this.Controls.Add(this.buttonSaveList);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(560, 300);
            this.Name = "RecipientsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            ((ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components = null;
        private DataGridView grid;
        private DataGridViewTextBoxColumn columnName;
        private DataGridViewTextBoxColumn columnAddress;
        private DataGridViewTextBoxColumn columnPIN;
        private Label labelPIN;
        private TextBox tbPIN;
        private Label labelListName;
        private TextBox tbListName;
        private Button buttonSaveList;
        private Label labelStatus;
        private Button buttonOK;
        private Button buttonCancel;
    }
}
