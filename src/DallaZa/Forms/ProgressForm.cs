/*
 * Keeps one shared progress window, with activity and file labels, a marquee bar and Cancel, in a
 * static slot. Worker threads call ShowProgress, which clears the hidden flag and sends both texts
 * to the add-in module's window. On the UI thread, ShowWithFile then either makes its form current
 * or copies the texts into the one already open. HideProgress, from any thread, marks progress
 * hidden and closes the current form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DallaZa
{
    public class ProgressForm : Form
    {
        internal const int WM_SHOW_PROGRESS = 1085;
        internal const int WM_CANCEL_ALL = 1105;

        /// <summary>
        /// Guards current and the hidden check together, so a hide either finds and closes the form
        /// ShowWithFile just made current, or ShowWithFile sees hidden and shows nothing.
        /// </summary>
        private static readonly object sync = new object();
        private static ProgressForm current = null;
        // Set by HideProgress, cleared by ShowProgress: a show posted before a hide is not honoured after it.
        private static volatile bool hidden = false;

        public ProgressForm()
        {
            InitializeComponent();
            this.Icon = AddinSettings.LogoIcon;
            this.ApplyLanguage();
        }

        public void ApplyLanguage()
        {
            this.Text = strings.ProductName;
            this.buttonCancel.Text = strings.ButtonCancel;
        }

        // Worker thread: the add-in module's window shows the form on the UI thread (AddinManager, message WM_SHOW_PROGRESS).
        public static void ShowProgress(string activity, string fileName)
        {
            try
            {
                hidden = false;
                // The file name goes in the first message parameter and the activity in the
                // second, the reverse of this method's argument order.
                Utils.CurrentModule.SendMessage(WM_SHOW_PROGRESS, Marshal.StringToHGlobalAuto(fileName), Marshal.StringToHGlobalAuto(activity));
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("ProgressForm.ShowProgress", ex);
            }
        }

        // Any thread: closes the open progress form.
        public static void HideProgress()
        {
            ProgressForm form;
            lock (sync)
            {
                hidden = true;
                form = current;
                current = null;
            }
            if (form == null || form.IsDisposed)
                return;
            try
            {
                // Closing from a worker thread is marshalled to the form's own thread with
                // BeginInvoke, which does not wait for the close to finish.
                if (form.InvokeRequired)
                    form.BeginInvoke(new MethodInvoker(form.Close));
                else
                    form.Close();
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("ProgressForm.HideProgress", ex);
            }
        }

        // UI thread: shows this form, or updates the one already open.
        public void ShowWithFile(string activity, string fileName)
        {
            ProgressForm form;
            lock (sync)
            {
                if (hidden)
                    form = null;
                else if (current != null && !current.IsDisposed)
                    form = current;
                else
                    form = current = this;
            }
            // The instance this runs on is disposed whenever it does not become the current form,
            // for example when a form is already open or progress was hidden in the meantime.
            if (form != this)
                this.Dispose();
            if (form == null)
                return;
            form.labelActivity.Text = activity;
            form.labelFile.Text = fileName;
            if (!form.Visible)
                form.Show();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            lock (sync)
            {
                // Compared with this so that a form closed late does not clear a newer current
                // form.
                if (current == this)
                    current = null;
            }
            base.OnFormClosed(e);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // The form closes even if sending the cancel message fails.
                Utils.CurrentModule.SendMessage(WM_CANCEL_ALL);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("ProgressForm.buttonCancel_Click", ex);
            }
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
            this.labelActivity = new Label();
            this.labelFile = new Label();
            this.progressBar = new ProgressBar();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelActivity
            // 
            this.labelActivity.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.labelActivity.AutoEllipsis = true;
            this.labelActivity.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.labelActivity.Location = new Point(12, 12);
            this.labelActivity.Name = "labelActivity";
            this.labelActivity.Size = new Size(356, 18);
            this.labelActivity.TabIndex = 0;
            // 
            // labelFile
            // 
            this.labelFile.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.labelFile.AutoEllipsis = true;
            this.labelFile.ForeColor = Color.FromArgb(68, 68, 68);
            this.labelFile.Location = new Point(12, 34);
            this.labelFile.Name = "labelFile";
            this.labelFile.Size = new Size(356, 18);
            this.labelFile.TabIndex = 1;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.progressBar.Location = new Point(12, 58);
            this.progressBar.MarqueeAnimationSpeed = 30;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(356, 18);
            this.progressBar.Style = ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 2;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonCancel.Location = new Point(288, 86);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(80, 26);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Text = "Evtenix"; // a caption before ControlBox and ClientSize, else Mono sizes the window without it
            this.ClientSize = new Size(380, 124);
            this.ControlBox = false;
            this.Controls.Add(this.labelActivity);
            this.Controls.Add(this.labelFile);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        private IContainer components = null;
        private Label labelActivity;
        private Label labelFile;
        private ProgressBar progressBar;
        private Button buttonCancel;
    }
}
