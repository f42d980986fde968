using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DallaZa
{
    /// <summary>
    /// Lets the user choose which attachments get their metadata cleared. Checklist row i is
    /// attachments[i].
    /// </summary>
    public class AttachmentsForm : Form
    {
        private readonly List<AttachmentWrapper> attachments;

        public List<AttachmentWrapper> Attachments { get { return attachments; } }

        public AttachmentsForm(List<AttachmentWrapper> attachments)
        {
            // A null list becomes an empty one. The given list is edited in place and Attachments
            // returns that same instance.
            this.attachments = attachments ?? new List<AttachmentWrapper>();
            InitializeComponent();
            this.Icon = AddinSettings.LogoIcon;
            this.ApplyLanguage();
            foreach (AttachmentWrapper attachment in this.attachments)
                checkedList.Items.Add(attachment.FileName, attachment.ClearMetadata);
        }

        public void ApplyLanguage()
        {
            this.Text = strings.AttachmentsTitle;
            this.labelAttachments.Text = strings.LabelClearMetadataOf;
            this.buttonOK.Text = strings.ButtonOK;
            this.buttonCancel.Text = strings.ButtonCancel;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The loop is bounded by both counts. Checks are copied only on OK, so Cancel leaves
            // every ClearMetadata as it was.
            for (int i = 0; i < attachments.Count && i < checkedList.Items.Count; i++)
                attachments[i].ClearMetadata = checkedList.GetItemChecked(i);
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
            this.labelAttachments = new Label();
            this.checkedList = new CheckedListBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelAttachments
            // 
            this.labelAttachments.AutoSize = true;
            this.labelAttachments.Location = new Point(12, 12);
            this.labelAttachments.Name = "labelAttachments";
            this.labelAttachments.TabIndex = 0;
            // 
            // checkedList
            // 
            this.checkedList.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.checkedList.CheckOnClick = true;
            this.checkedList.IntegralHeight = false;
            this.checkedList.Location = new Point(12, 30);
            this.checkedList.Name = "checkedList";
            this.checkedList.Size = new Size(356, 180);
            this.checkedList.TabIndex = 1;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonOK.Location = new Point(202, 222);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(80, 26);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(288, 222);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(80, 26);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // AttachmentsForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(380, 260);
            this.Controls.Add(this.labelAttachments);
            this.Controls.Add(this.checkedList);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(300, 200);
            this.Name = "AttachmentsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components = null;
        private Label labelAttachments;
        private CheckedListBox checkedList;
        private Button buttonOK;
        private Button buttonCancel;
    }
}
