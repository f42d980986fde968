/*
 * Runs a sign-in dialog: it checks that an email and a password were entered, starts an
 * authentication through WebServiceClient, and closes with DialogResult.OK once the service
 * reports success. The form subscribes to the static OnAuthComplete event while it is loaded and
 * unsubscribes when it closes. That handler runs on the web service's worker thread and passes the
 * result to the UI thread with BeginInvoke. The waiting flag, set through setBusy, lets the
 * UI-thread code ignore results that arrive when no sign-in is pending, and a successful email is
 * saved as LastLogin to be filled in next time.
 */
using DallaZa.WebService;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DallaZa
{
    public class LoginForm : Form
    {
        /// <summary>
        /// True from the moment a sign-in request starts until its result is handled; authComplete
        /// drops every result that arrives while this is false.
        /// </summary>
        private bool waiting = false;

        public LoginForm()
        {
            InitializeComponent();
            this.Icon = AddinSettings.LogoIcon;
            this.tbEmail.Text = AddinSettings.LastLogin;
            this.ApplyLanguage();
        }

        public void ApplyLanguage()
        {
            this.Text = string.Format(strings.LoginTitleFormat, strings.ProductName);
            this.labelEmail.Text = strings.LabelEmail;
            this.labelPassword.Text = strings.LabelPassword;
            this.buttonSignIn.Text = strings.ButtonSignIn;
            this.buttonCancel.Text = strings.ButtonCancel;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The event is static, so the matching unsubscribe in OnFormClosed is what stops the
            // event from keeping this form alive and calling it after it closes.
            WebServiceClient.OnAuthComplete += this.onAuthComplete;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ProgressForm.HideProgress(); // asked again during a send: the progress window (TopMost) would cover it
            // When LastLogin pre-filled the email, the caret goes straight to the password.
            if (string.IsNullOrEmpty(tbEmail.Text))
                tbEmail.Focus();
            else
                tbPassword.Focus();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            WebServiceClient.OnAuthComplete -= this.onAuthComplete;
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Cancel stays enabled while busy, so the user can still close the dialog during a pending
        /// request.
        /// </summary>
        private void setBusy(bool busy)
        {
            waiting = busy;
            tbEmail.Enabled = !busy;
            tbPassword.Enabled = !busy;
            buttonSignIn.Enabled = !busy;
            this.Cursor = busy ? Cursors.WaitCursor : Cursors.Default;
        }

        private void showMessage(string text, Control focus)
        {
            labelMessage.Text = text;
            if (focus != null)
                focus.Focus();
        }

        private void buttonSignIn_Click(object sender, EventArgs e)
        {
            string email = tbEmail.Text.Trim();
            if (string.IsNullOrEmpty(email))
            {
                showMessage(strings.WarningEmptyEmail, tbEmail);
                return;
            }
            if (string.IsNullOrEmpty(tbPassword.Text))
            {
                showMessage(strings.WarningEmptyPassword, tbPassword);
                return;
            }
            try
            {
                showMessage(strings.InfoSigningIn, null);
                setBusy(true);
                // Only exceptions thrown while starting the request reach the catch below; the
                // outcome arrives later through onAuthComplete.
                WebServiceClient.AuthenticateAsync(email, tbPassword.Text);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("LoginForm.buttonSignIn_Click", ex);
                setBusy(false);
                showMessage(strings.ErrorSignInRefused, tbPassword);
            }
        }

        // Fired on the web service's worker thread.
        private void onAuthComplete(object sender, CompleteEventArgs e)
        {
            try
            {
                // BeginInvoke needs a live window handle; if the form closes between this check
                // and the call, the exception is logged here rather than escaping on the worker
                // thread.
                if (!IsDisposed && IsHandleCreated)
                    BeginInvoke(new Action<CompleteEventArgs>(authComplete), e);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("LoginForm.onAuthComplete", ex);
            }
        }

        private void authComplete(CompleteEventArgs e)
        {
            // Any completion raised through the static event when no sign-in is pending from this
            // form is ignored, and so is one that arrives after the form is disposed.
            if (!waiting || IsDisposed)
                return;
            setBusy(false);
            if (e != null && e.Succeeded)
            {
                // The email is stored trimmed, the same value that was sent to the service.
                AddinSettings.LastLogin = tbEmail.Text.Trim();
                this.DialogResult = DialogResult.OK;
                this.Close();
                return;
            }
            // A failed result and a null argument take the same path; selecting the password means
            // the next keystroke replaces it.
            tbPassword.SelectAll();
            showMessage(strings.ErrorSignInRefused, tbPassword);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelEmail = new Label();
            this.tbEmail = new TextBox();
            this.labelPassword = new Label();
            this.tbPassword = new TextBox();
            this.labelMessage = new Label();
            this.buttonSignIn = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelEmail
            // 
            this.labelEmail.AutoSize = true;
            this.labelEmail.Location = new Point(12, 15);
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.TabIndex = 0;
            this.labelEmail.Text = "Email";
            // 
            // tbEmail
            // 
            this.tbEmail.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tbEmail.Location = new Point(110, 12);
            this.tbEmail.Name = "tbEmail";
            this.tbEmail.Size = new Size(222, 22);
            this.tbEmail.TabIndex = 1;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new Point(12, 45);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.TabIndex = 2;
            this.labelPassword.Text = "Password";
            // 
            // tbPassword
            // 
            this.tbPassword.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tbPassword.Location = new Point(110, 42);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new Size(222, 22);
            this.tbPassword.TabIndex = 3;
            this.tbPassword.UseSystemPasswordChar = true;
            // 
            // labelMessage
            // 
            this.labelMessage.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.labelMessage.ForeColor = Color.FromArgb(192, 0, 0);
            this.labelMessage.Location = new Point(12, 72);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(320, 32);
            this.labelMessage.TabIndex = 4;
            // 
            // buttonSignIn
            // 
            this.buttonSignIn.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonSignIn.Location = new Point(146, 110);
            this.buttonSignIn.Name = "buttonSignIn";
            this.buttonSignIn.Size = new Size(100, 26);
            this.buttonSignIn.TabIndex = 5;
            this.buttonSignIn.Text = "Sign in";
            this.buttonSignIn.UseVisualStyleBackColor = true;
            this.buttonSignIn.Click += new EventHandler(this.buttonSignIn_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(252, 110);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(80, 26);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // LoginForm
            // 
            this.AcceptButton = this.buttonSignIn;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(344, 148);
            this.Controls.Add(this.labelEmail);
            this.Controls.Add(this.tbEmail);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonSignIn);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Sign in";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components = null;
        private Label labelEmail;
        private TextBox tbEmail;
        private Label labelPassword;
        private TextBox tbPassword;
        private Label labelMessage;
        private Button buttonSignIn;
        private Button buttonCancel;
    }
}
