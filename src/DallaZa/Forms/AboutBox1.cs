/*
 * About dialog that shows the add-in logo, product name, assembly version and edition, with all
 * texts taken from the strings resources in ApplyLanguage.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DallaZa.UI
{
    public class AboutBox1 : Form
    {
        public AboutBox1()
        {
            InitializeComponent();
            this.Icon = AddinSettings.LogoIcon;
            this.pictureBoxLogo.Image = AddinSettings.Logo32;
            this.ApplyLanguage();
        }

        public void ApplyLanguage()
        {
            this.Text = string.Format(strings.AboutTitleFormat, strings.ProductName);
            this.labelProduct.Text = strings.ProductName;
            // The version is the one of the assembly holding AboutBox1, formatted into the
            // resource's pattern.
            this.labelVersion.Text = string.Format(strings.AboutVersionFormat, typeof(AboutBox1).Assembly.GetName().Version);
            this.labelEdition.Text = string.Format(strings.AboutEditionFormat, AddinSettings.AddinEdition);
            this.buttonOK.Text = strings.ButtonOK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// buttonOK is both AcceptButton and CancelButton and returns DialogResult.OK, so Enter,
        /// Esc and the button all close the dialog the same way.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBoxLogo = new PictureBox();
            this.labelProduct = new Label();
            this.labelVersion = new Label();
            this.labelEdition = new Label();
            this.buttonOK = new Button();
            ((ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Location = new Point(12, 12);
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.Size = new Size(32, 32);
            this.pictureBoxLogo.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBoxLogo.TabIndex = 0;
            this.pictureBoxLogo.TabStop = false;
            // 
            // labelProduct
            // 
            this.labelProduct.AutoSize = true;
            this.labelProduct.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.labelProduct.Location = new Point(56, 12);
            this.labelProduct.Name = "labelProduct";
            this.labelProduct.TabIndex = 1;
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new Point(58, 40);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.TabIndex = 2;
            // 
            // labelEdition
            // 
            this.labelEdition.AutoSize = true;
            this.labelEdition.Location = new Point(58, 60);
            this.labelEdition.Name = "labelEdition";
            this.labelEdition.TabIndex = 3;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(212, 92);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(80, 26);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // AboutBox1
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.buttonOK;
            this.ClientSize = new Size(304, 130);
            this.Controls.Add(this.pictureBoxLogo);
            this.Controls.Add(this.labelProduct);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelEdition);
            this.Controls.Add(this.buttonOK);
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox1";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "About";
            ((ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components = null;
        private PictureBox pictureBoxLogo;
        private Label labelProduct;
        private Label labelVersion;
        private Label labelEdition;
        private Button buttonOK;
    }
}
