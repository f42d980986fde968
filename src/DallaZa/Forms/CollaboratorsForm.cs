/*
 * Dialog that lets the user tick collaborators from the list the web service returns. The caller
 * presets SelectedCollaborators. OnLoad subscribes to the static completion event and starts the
 * request, the handler moves the reply to the UI thread, and collaboratorsLoaded fills the checked
 * list, ticking users whose id matches the preset. From then on, SelectedCollaborators reads the
 * ticked items instead of the preset list.
 */
using DallaZa.WebService;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DallaZa
{
    public class CollaboratorsForm : Form
    {
        private List<CollaboratorResult> selectedCollaborators = new List<CollaboratorResult>();
        /// <summary>
        /// Set only once the checked list is filled; until then the getter returns the preset list,
        /// so closing before the reply arrives keeps the caller's selection.
        /// </summary>
        private bool loaded = false;

        private class Item
        {
            public CollaboratorResult Collaborator;
            /// <summary>
            /// Text shown in the checked list: the full name alone when there is no email,
            /// otherwise the name followed by the email in angle brackets.
            /// </summary>
            public override string ToString()
            {
                if (string.IsNullOrEmpty(Collaborator.email))
                    return Collaborator.full_name;
                return string.Format("{0} <{1}>", Collaborator.full_name, Collaborator.email);
            }
        }

        public CollaboratorsForm()
        {
            InitializeComponent();
            this.Icon = AddinSettings.LogoIcon;
            this.ApplyLanguage();
        }

        public void ApplyLanguage()
        {
            this.Text = strings.CollaboratorsTitle;
            this.labelCollaborators.Text = strings.LabelCheckCollaborators;
            this.buttonOK.Text = strings.ButtonOK;
            this.buttonCancel.Text = strings.ButtonCancel;
        }

        public List<CollaboratorResult> SelectedCollaborators
        {
            get
            {
                if (!loaded)
                    return selectedCollaborators;
                return checkedList.CheckedItems.Cast<Item>().Select(x => x.Collaborator).ToList();
            }
            // A null value is stored as an empty list, so the id matching in collaboratorsLoaded
            // never meets a null list.
            set { selectedCollaborators = value ?? new List<CollaboratorResult>(); }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The handler is attached before the request starts, so a quick reply is not missed.
            // OnFormClosed detaches it, because otherwise the static event would keep calling this
            // form after it is closed.
            WebServiceClient.OnGetCollaboratorsComplete += this.onGetCollaboratorsComplete;
            try
            {
                labelStatus.Text = strings.InfoLoading;
                WebServiceClient.GetCollaboratorsAsync();
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("CollaboratorsForm.OnLoad", ex);
                labelStatus.Text = strings.ErrorLoadCollaborators;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            WebServiceClient.OnGetCollaboratorsComplete -= this.onGetCollaboratorsComplete;
            base.OnFormClosed(e);
        }

        // Fired on the web service's worker thread.
        private void onGetCollaboratorsComplete(object sender, CompleteEventArgs e)
        {
            try
            {
                // BeginInvoke needs a live window handle; when the form is already disposed or has
                // no handle, the reply is dropped.
                if (!IsDisposed && IsHandleCreated)
                    BeginInvoke(new Action<CompleteEventArgs>(collaboratorsLoaded), e);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("CollaboratorsForm.onGetCollaboratorsComplete", ex);
            }
        }

        private void collaboratorsLoaded(CompleteEventArgs e)
        {
            CollaboratorsResult result = e.Result as CollaboratorsResult;
            // A missing result or users array leaves the list empty and loaded false.
            if (result == null || result.users == null)
            {
                labelStatus.Text = strings.ErrorLoadCollaborators;
                return;
            }
            labelStatus.Text = string.Empty;
            checkedList.BeginUpdate();
            checkedList.Items.Clear();
            foreach (CollaboratorResult user in result.users)
                checkedList.Items.Add(new Item { Collaborator = user }, selectedCollaborators.Any(x => x != null && x.id == user.id));
            checkedList.EndUpdate();
            loaded = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelCollaborators = new Label();
            this.checkedList = new CheckedListBox();
            this.labelStatus = new Label();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelCollaborators
            // 
            this.labelCollaborators.AutoSize = true;
            this.labelCollaborators.Location = new Point(12, 12);
            this.labelCollaborators.Name = "labelCollaborators";
            this.labelCollaborators.TabIndex = 0;
            // 
            // checkedList
            // 
            this.checkedList.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.checkedList.CheckOnClick = true;
            this.checkedList.IntegralHeight = false;
            this.checkedList.Location = new Point(12, 30);
            this.checkedList.Name = "checkedList";
            this.checkedList.Size = new Size(356, 220);
            this.checkedList.TabIndex = 1;
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelStatus.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelStatus.Location = new Point(12, 266);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(180, 18);
            this.labelStatus.TabIndex = 2;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(202, 262);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(80, 26);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(288, 262);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(80, 26);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // CollaboratorsForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(380, 300);
            this.Controls.Add(this.labelCollaborators);
            this.Controls.Add(this.checkedList);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(300, 220);
            this.Name = "CollaboratorsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components = null;
        private Label labelCollaborators;
        private CheckedListBox checkedList;
        private Label labelStatus;
        private Button buttonOK;
        private Button buttonCancel;
    }
}
