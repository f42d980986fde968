/*
 * Shows a form's attachments as a wrapping row of file names, each followed by a remove link, and
 * reports removals back to its ParentForm by position. Three lists hold the attachment, its name
 * label and its link at the same index, and every method changes them together. Adding or removing
 * calls PerformLayout, whose OnLayout runs arrange to place the controls; GetHeight runs the same
 * arrange only to measure.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DallaZa
{
    public class AttachmentsControl : UserControl
    {
        private const int itemHeight = 18;
        private const int itemSpacing = 12;

        private readonly List<AttachmentWrapper> attachments = new List<AttachmentWrapper>();
        private readonly List<Label> nameLabels = new List<Label>();
        private readonly List<LinkLabel> removeLinks = new List<LinkLabel>();

        /// <summary>
        /// Hides Control.ParentForm; it stays null until assigned, and until then removals are not
        /// reported to any form.
        /// </summary>
        public new EvtenixForm ParentForm { get; set; }

        public AttachmentsControl()
        {
            InitializeComponent();
        }

        public void Add(AttachmentWrapper attachment)
        {
            if (attachment == null)
                return;
            Label label = new Label();
            label.AutoSize = true;
            label.ForeColor = Color.FromArgb(68, 68, 68);
            label.Text = attachment.FileName;
            LinkLabel link = new LinkLabel();
            link.AutoSize = true;
            link.Text = strings.LinkRemoveAttachment;
            link.LinkClicked += new LinkLabelLinkClickedEventHandler(this.onRemoveClicked);
            attachments.Add(attachment);
            nameLabels.Add(label);
            removeLinks.Add(link);
            this.Controls.Add(label);
            this.Controls.Add(link);
            this.PerformLayout();
        }

        public void AddRange(List<AttachmentWrapper> list)
        {
            if (list == null)
                return;
            // With layout suspended, each Add's PerformLayout is held back, and ResumeLayout
            // arranges once for the whole list.
            this.SuspendLayout();
            foreach (AttachmentWrapper attachment in list)
                Add(attachment);
            this.ResumeLayout();
        }

        public void ClearAll()
        {
            this.SuspendLayout();
            // Disposing a control also removes it from this control's Controls; ParentForm is not
            // told about cleared attachments.
            foreach (Control c in nameLabels)
                c.Dispose();
            foreach (Control c in removeLinks)
                c.Dispose();
            attachments.Clear();
            nameLabels.Clear();
            removeLinks.Clear();
            this.ResumeLayout();
        }

        public int GetHeight(int width)
        {
            return arrange(width, false);
        }

        private void onRemoveClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A sender that is not one of the remove links is ignored.
            int index = removeLinks.IndexOf(sender as LinkLabel);
            if (index < 0)
                return;
            try
            {
                nameLabels[index].Dispose();
                removeLinks[index].Dispose();
                nameLabels.RemoveAt(index);
                removeLinks.RemoveAt(index);
                attachments.RemoveAt(index);
                this.PerformLayout();
                // The form is given the position the attachment had in these lists before the
                // removal.
                if (ParentForm != null)
                    ParentForm.RemoveAttachment(index);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("AttachmentsControl.onRemoveClicked", ex);
            }
        }

        // Places each attachment as "name  remove" from left to right, wrapping at width; returns the height used.
        private int arrange(int width, bool apply)
        {
            if (attachments.Count == 0)
                return 0;
            int x = 0, y = 0;
            for (int i = 0; i < attachments.Count; i++)
            {
                Size nameSize = nameLabels[i].PreferredSize;
                Size linkSize = removeLinks[i].PreferredSize;
                int itemWidth = nameSize.Width + linkSize.Width;
                // A new row starts only when the row already holds an item, so an item wider than
                // width gets a row to itself and no empty row comes first. Example at width 300
                // with items 210 wide: the first sits at x 0 and moves x to 222; the second would
                // reach 432, so it wraps to y 18, and the result is 36.
                if (x > 0 && x + itemWidth > width)
                {
                    x = 0;
                    y += itemHeight;
                }
                if (apply)
                {
                    // Each control is centred in the 18-pixel row; a 15-pixel label gets an offset
                    // of 1 by integer division.
                    nameLabels[i].Location = new Point(x, y + (itemHeight - nameSize.Height) / 2);
                    removeLinks[i].Location = new Point(x + nameSize.Width, y + (itemHeight - linkSize.Height) / 2);
                }
                x += itemWidth + itemSpacing;
            }
            return y + itemHeight;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            arrange(this.Width, true);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AttachmentsControl
            // 
            this.BackColor = Color.Transparent;
            this.Name = "AttachmentsControl";
            this.Size = new Size(383, 18);
            this.ResumeLayout(false);
        }
    }
}
