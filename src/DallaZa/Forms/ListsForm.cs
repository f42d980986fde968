/*
 * Dialog for picking one of the user's recipient lists, with the chosen list's recipients shown
 * beside it and a button that removes one recipient from the list on the web service. Replies from
 * the static completion events are moved to the UI thread by post. While a removal is pending,
 * removedRecipient and updatedList hold the recipient and the list the request was sent for, and
 * updateButtons disables both action buttons. listUpdated clears them and swaps in the list the
 * service returns. Select stores SelectedList and closes with DialogResult.OK.
 */
using DallaZa.WebService;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DallaZa
{
    public class ListsForm : Form
    {
        /// <summary>
        /// Non-null only while a removal request is pending; updateButtons treats it as the busy
        /// flag.
        /// </summary>
        private RecipientResult removedRecipient = null;
        /// <summary>
        /// Holds the exact object shown in listBoxLists, which listUpdated finds by IndexOf in
        /// order to replace it.
        /// </summary>
        private RecipientListResult updatedList = null;

        public RecipientListResult SelectedList { get; private set; }

        public ListsForm()
        {
            InitializeComponent();
            this.Icon = AddinSettings.LogoIcon;
            this.ApplyLanguage();
            this.updateButtons();
        }

        public void ApplyLanguage()
        {
            this.Text = strings.ListsTitle;
            this.labelLists.Text = strings.LabelLists;
            this.labelRecipients.Text = strings.LabelListRecipients;
            this.columnName.Text = strings.ColumnName;
            this.columnAddress.Text = strings.ColumnAddress;
            this.buttonRemoveRecipient.Text = strings.ButtonRemoveRecipient;
            this.buttonSelect.Text = strings.ButtonSelectList;
            this.buttonCancel.Text = strings.ButtonCancel;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Both handlers are attached before the request starts and detached in OnFormClosed,
            // so the static events stop reaching this form once it is closed.
            WebServiceClient.OnGetRecipientsListsComplete += this.onGetListsComplete;
            WebServiceClient.OnUpdateRecipientsListComplete += this.onUpdateListComplete;
            try
            {
                labelStatus.Text = strings.InfoLoading;
                WebServiceClient.GetRecipientsListsAsync();
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("ListsForm.OnLoad", ex);
                labelStatus.Text = strings.ErrorLoadLists;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            WebServiceClient.OnGetRecipientsListsComplete -= this.onGetListsComplete;
            WebServiceClient.OnUpdateRecipientsListComplete -= this.onUpdateListComplete;
            base.OnFormClosed(e);
        }

        // The web service's events fire on its worker thread.
        private void post(Action<CompleteEventArgs> action, CompleteEventArgs e)
        {
            try
            {
                // Replies that arrive after the form is disposed, or before its handle exists, are
                // dropped, since BeginInvoke needs a window handle.
                if (!IsDisposed && IsHandleCreated)
                    BeginInvoke(action, e);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("ListsForm.post", ex);
            }
        }

        private void onGetListsComplete(object sender, CompleteEventArgs e)
        {
            post(listsLoaded, e);
        }

        private void onUpdateListComplete(object sender, CompleteEventArgs e)
        {
            post(listUpdated, e);
        }

        private void listsLoaded(CompleteEventArgs e)
        {
            RecipientsLists lists = e.Result as RecipientsLists;
            if (lists == null || lists.recipient_lists == null)
            {
                labelStatus.Text = strings.ErrorLoadLists;
                return;
            }
            labelStatus.Text = string.Empty;
            listBoxLists.BeginUpdate();
            listBoxLists.Items.Clear();
            foreach (RecipientListResult list in lists.recipient_lists)
                listBoxLists.Items.Add(list);
            listBoxLists.EndUpdate();
            // Selecting index 0 shows that list's recipients; the explicit showRecipients below
            // also clears the recipients view and updates the buttons when no list arrived.
            if (listBoxLists.Items.Count > 0)
                listBoxLists.SelectedIndex = 0;
            showRecipients();
        }

        private void listUpdated(CompleteEventArgs e)
        {
            RecipientListResult old = updatedList; // the list the removal was sent for, whichever is selected now
            RecipientsListResult res = e.Result as RecipientsListResult;
            RecipientResult removed = removedRecipient;
            // The pending state is cleared before either outcome, so the buttons come back on
            // whether the update worked or not: directly on failure, and through showRecipients on
            // success.
            removedRecipient = null;
            updatedList = null;
            if (res == null || res.recipient_list == null || res.recipient_list.errors != null || old == null)
            {
                labelStatus.Text = string.Empty;
                updateButtons();
                Messages.ShowWarning(strings.ErrorUpdateList);
                return;
            }
            RecipientListResult updated = res.recipient_list;
            // When the reply carries no recipients, the old ones minus the removed one are kept.
            // The comparison is by reference, which works because the removed recipient is the
            // very object from old.recipients held in the row's Tag. Example: old A, B, C with B
            // removed gives A, C.
            if (updated.recipients == null && old.recipients != null)
                updated.recipients = old.recipients.Where(r => r != removed).ToArray();
            // The selected index is saved and set back after the replacement, so the selection
            // stays on the same row.
            int index = listBoxLists.SelectedIndex;
            listBoxLists.Items[listBoxLists.Items.IndexOf(old)] = updated;
            listBoxLists.SelectedIndex = index;
            labelStatus.Text = string.Empty;
            showRecipients();
        }

        private void showRecipients()
        {
            listViewRecipients.BeginUpdate();
            listViewRecipients.Items.Clear();
            RecipientListResult list = listBoxLists.SelectedItem as RecipientListResult;
            if (list != null && list.recipients != null)
            {
                foreach (RecipientResult recipient in list.recipients)
                {
                    ListViewItem item = new ListViewItem(new string[] { recipient.full_name, recipient.email });
                    // The Tag carries the recipient object itself, which
                    // buttonRemoveRecipient_Click reads back and listUpdated later compares by
                    // reference.
                    item.Tag = recipient;
                    listViewRecipients.Items.Add(item);
                }
            }
            listViewRecipients.EndUpdate();
            updateButtons();
        }

        private void updateButtons()
        {
            // Cancel is never disabled; only Select and Remove wait for a pending removal.
            bool idle = removedRecipient == null;
            buttonSelect.Enabled = idle && listBoxLists.SelectedItem != null;
            buttonRemoveRecipient.Enabled = idle && listViewRecipients.SelectedItems.Count > 0;
        }

        private void listBoxLists_SelectedIndexChanged(object sender, EventArgs e)
        {
            showRecipients();
        }

        private void listViewRecipients_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateButtons();
        }

        private void buttonRemoveRecipient_Click(object sender, EventArgs e)
        {
            RecipientListResult list = listBoxLists.SelectedItem as RecipientListResult;
            if (list == null || listViewRecipients.SelectedItems.Count == 0)
                return;
            // MultiSelect is off in InitializeComponent, so the first selected row is the only
            // one.
            RecipientResult recipient = listViewRecipients.SelectedItems[0].Tag as RecipientResult;
            try
            {
                AddRecipientListParams listParams = new AddRecipientListParams();
                listParams.recipient_list.name = list.name;
                listParams.recipient_list.recipients.Add(new RecipientParams(recipient.email, recipient.full_name, recipient.id, true));
                // The pending state is set before the request starts, so both buttons are disabled
                // at once; the catch below resets it if starting the request throws.
                removedRecipient = recipient;
                updatedList = list;
                updateButtons();
                labelStatus.Text = strings.InfoLoading;
                WebServiceClient.UpdateRecipientsListAsync(list.id, listParams);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("ListsForm.buttonRemoveRecipient_Click", ex);
                removedRecipient = null;
                updatedList = null;
                labelStatus.Text = string.Empty;
                updateButtons();
                Messages.ShowWarning(strings.ErrorUpdateList);
            }
        }

        private void buttonSelect_Click(object sender, EventArgs e)
        {
            // Also wired to the list box's DoubleClick; with nothing selected, it returns without
            // closing the dialog.
            SelectedList = listBoxLists.SelectedItem as RecipientListResult;
            if (SelectedList == null)
                return;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelLists = new Label();
            this.listBoxLists = new ListBox();
            this.labelRecipients = new Label();
            this.listViewRecipients = new ListView();
            this.columnName = new ColumnHeader();
            this.columnAddress = new ColumnHeader();
            this.buttonRemoveRecipient = new Button();
            this.labelStatus = new Label();
            this.buttonSelect = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelLists
            // 
            this.labelLists.AutoSize = true;
            this.labelLists.Location = new Point(12, 12);
            this.labelLists.Name = "labelLists";
            this.labelLists.TabIndex = 0;
            // 
            // listBoxLists
            // 
            this.listBoxLists.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.listBoxLists.DisplayMember = "name";
            this.listBoxLists.IntegralHeight = false;
            this.listBoxLists.Location = new Point(12, 30);
            this.listBoxLists.Name = "listBoxLists";
            this.listBoxLists.Size = new Size(200, 272);
            this.listBoxLists.TabIndex = 1;
            this.listBoxLists.SelectedIndexChanged += new EventHandler(this.listBoxLists_SelectedIndexChanged);
            this.listBoxLists.DoubleClick += new EventHandler(this.buttonSelect_Click);
            // 
            // labelRecipients
            // 
            this.labelRecipients.AutoSize = true;
            this.labelRecipients.Location = new Point(224, 12);
            this.labelRecipients.Name = "labelRecipients";
            this.labelRecipients.TabIndex = 2;
            // 
            // listViewRecipients
            // 
            this.listViewRecipients.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.listViewRecipients.Columns.AddRange(new ColumnHeader[] { this.columnName, this.columnAddress });
            this.listViewRecipients.FullRowSelect = true;
            this.listViewRecipients.HideSelection = false;
            this.listViewRecipients.Location = new Point(224, 30);
            this.listViewRecipients.MultiSelect = false;
            this.listViewRecipients.Name = "listViewRecipients";
            this.listViewRecipients.Size = new Size(324, 240);
            this.listViewRecipients.TabIndex = 3;
            this.listViewRecipients.View = View.Details;
            this.listViewRecipients.SelectedIndexChanged += new EventHandler(this.listViewRecipients_SelectedIndexChanged);
            // 
            // columnName
            // 
            this.columnName.Width = 140;
            // 
            // columnAddress
            // 
            this.columnAddress.Width = 178;
            // 
            // buttonRemoveRecipient
            // 
            this.buttonRemoveRecipient.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.buttonRemoveRecipient.Location = new Point(224, 276);
            this.buttonRemoveRecipient.Name = "buttonRemoveRecipient";
            this.buttonRemoveRecipient.Size = new Size(150, 26);
            this.buttonRemoveRecipient.TabIndex = 4;
            this.buttonRemoveRecipient.UseVisualStyleBackColor = true;
            this.buttonRemoveRecipient.Click += new EventHandler(this.buttonRemoveRecipient_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelStatus.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelStatus.Location = new Point(12, 318);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(350, 18);
            this.labelStatus.TabIndex = 5;
            // 
            // buttonSelect
            // 
            this.buttonSelect.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonSelect.Location = new Point(382, 314);
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new Size(80, 26);
            this.buttonSelect.TabIndex = 6;
            this.buttonSelect.UseVisualStyleBackColor = true;
            this.buttonSelect.Click += new EventHandler(this.buttonSelect_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(468, 314);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(80, 26);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // ListsForm
            // 
            this.AcceptButton = this.buttonSelect;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(560, 352);
            this.Controls.Add(this.labelLists);
            this.Controls.Add(this.listBoxLists);
            this.Controls.Add(this.labelRecipients);
            this.Controls.Add(this.listViewRecipients);
            this.Controls.Add(this.buttonRemoveRecipient);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.buttonSelect);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(480, 300);
            this.Name = "ListsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components = null;
        private Label labelLists;
        /// <summary>
        /// DisplayMember is name, so each row shows the name field of its RecipientListResult.
        /// </summary>
        private ListBox listBoxLists;
        private Label labelRecipients;
        private ListView listViewRecipients;
        private ColumnHeader columnName;
        private ColumnHeader columnAddress;
        private Button buttonRemoveRecipient;
        private Label labelStatus;
        private Button buttonSelect;
        private Button buttonCancel;
    }
}
