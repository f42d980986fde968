/*
 * A Windows Forms panel that shows a drag-and-drop hint while something is dragged over it.
 * Setting IsDragOver repaints the panel, builds a docked LinkLabel on the first change and shows
 * or hides it. OnPaint draws a dashed border while the flag is set, and clicking the label's link
 * calls AddinManager.AttachFile.
 */
using System;
using AddinExpress.MSO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using AddinExpress.OL;
using System.Drawing.Drawing2D;

namespace DallaZa
{
    public class CustomPanel : System.Windows.Forms.Panel
    {
        private const Int32 dragOverHeight = 2;

        private LinkLabel infoLabel;
        private bool isDragOver;

        public bool IsDragOver
        {
            get
            {
                return isDragOver;
            }
            set
            {
                // Returning early when the value is unchanged skips a needless repaint and label
                // update.
                if (isDragOver == value)
                    return;

                isDragOver = value;

                Invalidate();

                // The label is built once, on the first change, and reused after that.
                if (infoLabel == null)
                {
                    infoLabel = new LinkLabel();
                    infoLabel.AutoSize = false;
                    infoLabel.Dock = DockStyle.Fill;
                    infoLabel.BackColor = Color.White;
                    infoLabel.Text = strings.InfoDragDrop;
                    infoLabel.Visible = false;
                    infoLabel.Font = new Font("Segoe UI", 9, FontStyle.Regular);
                    infoLabel.TextAlign = ContentAlignment.MiddleCenter;
                    infoLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(onLinkClicked);
                    // The link runs from the first newline to the end of the text; for
                    // "Drop\r\nBrowse" (length 12), linkStart is 4 and the link length is 8.
                    var linkStart = infoLabel.Text.IndexOf(Environment.NewLine);
                    infoLabel.LinkArea = new LinkArea(linkStart, infoLabel.Text.Length - linkStart);
                    Controls.Add(infoLabel);
                }
                    
                if (isDragOver)
                {
                    // The 2-pixel padding keeps the filled label from covering the dashed border
                    // drawn in OnPaint.
                    Padding = new Padding(dragOverHeight);
                    infoLabel.Visible = true;
                    infoLabel.BringToFront();
                }
                else
                {
                    infoLabel.Visible = false;
                }
            }
        }

        public CustomPanel() : base()
        {
            
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (IsDragOver)
            {
                // Draw a dashed rectangle inside the panel
                Pen p = new Pen(Color.FromArgb(225, 225, 225), dragOverHeight);
                p.DashStyle = DashStyle.Dash;

                // Starting at 1 and shrinking by 2 keeps the 2-pixel pen within the panel's edges.
                e.Graphics.DrawRectangle(p,
                    new Rectangle(1,
                        1,
                        Width - 2,
                        Height - 2));

                // The pen is created on every paint, so it is disposed here to release its GDI
                // handle.
                p.Dispose();
                p = null;
            }
        }

        private void onLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddinManager.AttachFile();
        }
    }
}
