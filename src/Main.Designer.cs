namespace WLM2Entourage
{
    partial class Main
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.logoPictureBox = new System.Windows.Forms.PictureBox();
            this.accountsList = new System.Windows.Forms.CheckedListBox();
            this.serialLabel = new System.Windows.Forms.Label();
            this.serialTextBox = new System.Windows.Forms.TextBox();
            this.exportEmailButton = new System.Windows.Forms.Button();
            this.emailProgressBar = new System.Windows.Forms.ProgressBar();
            this.exportContactsButton = new System.Windows.Forms.Button();
            this.contactsProgressBar = new System.Windows.Forms.ProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // logoPictureBox
            // 
            this.logoPictureBox.Image = global::WLM2Entourage.Properties.Resources.logo;
            this.logoPictureBox.Location = new System.Drawing.Point(12, 12);
            this.logoPictureBox.Name = "logoPictureBox";
            this.logoPictureBox.Size = new System.Drawing.Size(64, 64);
            this.logoPictureBox.TabIndex = 0;
            this.logoPictureBox.TabStop = false;
            // 
            // accountsList
            // 
            this.accountsList.CheckOnClick = true;
            this.accountsList.Location = new System.Drawing.Point(12, 88);
            this.accountsList.Name = "accountsList";
            this.accountsList.Size = new System.Drawing.Size(396, 124);
            this.accountsList.TabIndex = 1;
            // 
            // serialLabel
            // 
            this.serialLabel.AutoSize = true;
            this.serialLabel.Location = new System.Drawing.Point(12, 227);
            this.serialLabel.Name = "serialLabel";
            this.serialLabel.Size = new System.Drawing.Size(76, 13);
            this.serialLabel.TabIndex = 2;
            this.serialLabel.Text = "Serial number:";
            // 
            // serialTextBox
            // 
            this.serialTextBox.Location = new System.Drawing.Point(140, 224);
            this.serialTextBox.Name = "serialTextBox";
            this.serialTextBox.Size = new System.Drawing.Size(268, 20);
            this.serialTextBox.TabIndex = 3;
            // 
            // exportEmailButton
            // 
            this.exportEmailButton.Location = new System.Drawing.Point(12, 256);
            this.exportEmailButton.Name = "exportEmailButton";
            this.exportEmailButton.Size = new System.Drawing.Size(120, 25);
            this.exportEmailButton.TabIndex = 4;
            this.exportEmailButton.Text = "Export e-mail";
            this.exportEmailButton.Click += new System.EventHandler(this.exportEmailButton_Click);
            // 
            // emailProgressBar
            // 
            this.emailProgressBar.Location = new System.Drawing.Point(140, 256);
            this.emailProgressBar.Name = "emailProgressBar";
            this.emailProgressBar.Size = new System.Drawing.Size(268, 25);
            this.emailProgressBar.TabIndex = 5;
            // 
            // exportContactsButton
            // 
            this.exportContactsButton.Location = new System.Drawing.Point(12, 292);
            this.exportContactsButton.Name = "exportContactsButton";
            this.exportContactsButton.Size = new System.Drawing.Size(120, 25);
            this.exportContactsButton.TabIndex = 6;
            this.exportContactsButton.Text = "Export contacts";
            this.exportContactsButton.Click += new System.EventHandler(this.exportContactsButton_Click);
            // 
            // contactsProgressBar
            // 
            this.contactsProgressBar.Location = new System.Drawing.Point(140, 292);
            this.contactsProgressBar.Name = "contactsProgressBar";
            this.contactsProgressBar.Size = new System.Drawing.Size(268, 25);
            this.contactsProgressBar.TabIndex = 7;
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 330);
            this.Controls.Add(this.logoPictureBox);
            this.Controls.Add(this.accountsList);
            this.Controls.Add(this.serialLabel);
            this.Controls.Add(this.serialTextBox);
            this.Controls.Add(this.exportEmailButton);
            this.Controls.Add(this.emailProgressBar);
            this.Controls.Add(this.exportContactsButton);
            this.Controls.Add(this.contactsProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Main";
            this.Text = "Windows Live Mail to Entourage";
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox logoPictureBox;
        internal System.Windows.Forms.CheckedListBox accountsList;
        private System.Windows.Forms.Label serialLabel;
        private System.Windows.Forms.TextBox serialTextBox;
        internal System.Windows.Forms.Button exportEmailButton;
        internal System.Windows.Forms.ProgressBar emailProgressBar;
        internal System.Windows.Forms.Button exportContactsButton;
        internal System.Windows.Forms.ProgressBar contactsProgressBar;
    }
}
