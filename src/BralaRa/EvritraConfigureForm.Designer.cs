namespace BralaRa
{
    partial class EvritraConfigureForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.LoginGB = new System.Windows.Forms.GroupBox();
            this.UserNameLB = new System.Windows.Forms.Label();
            this.UserNameTB = new System.Windows.Forms.TextBox();
            this.PassWordLB = new System.Windows.Forms.Label();
            this.PassWordTB = new System.Windows.Forms.TextBox();
            this.LoginButton = new System.Windows.Forms.Button();
            this.AdvancedButton = new System.Windows.Forms.Button();
            this.LoginStateLB = new System.Windows.Forms.Label();
            this.InfoGB = new System.Windows.Forms.GroupBox();
            this.AccountLB = new System.Windows.Forms.Label();
            this.UserLB = new System.Windows.Forms.Label();
            this.ServerFunsLB = new System.Windows.Forms.Label();
            this.RulesGB = new System.Windows.Forms.GroupBox();
            this.AttachmentTypeCB = new System.Windows.Forms.CheckBox();
            this.AutoTransferCB = new System.Windows.Forms.CheckBox();
            this.FileTypeCB = new System.Windows.Forms.CheckBox();
            this.FileFilterTB = new System.Windows.Forms.TextBox();
            this.FanWeiCB = new System.Windows.Forms.CheckBox();
            this.MinSizeNUD = new System.Windows.Forms.NumericUpDown();
            this.ToLB = new System.Windows.Forms.Label();
            this.MaxSizeNUD = new System.Windows.Forms.NumericUpDown();
            this.NoLimitLB = new System.Windows.Forms.Label();
            this.SendMailTipCB = new System.Windows.Forms.CheckBox();
            this.ValidTimeLB = new System.Windows.Forms.Label();
            this.ValidTimeCB = new System.Windows.Forms.ComboBox();
            this.ShareFileLB = new System.Windows.Forms.Label();
            this.ShareFileTB = new System.Windows.Forms.TextBox();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancleButton = new System.Windows.Forms.Button();
            this.LoginGB.SuspendLayout();
            this.InfoGB.SuspendLayout();
            this.RulesGB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MinSizeNUD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxSizeNUD)).BeginInit();
            this.SuspendLayout();
            // 
            // LoginGB
            // 
            this.LoginGB.Controls.Add(this.UserNameLB);
            this.LoginGB.Controls.Add(this.UserNameTB);
            this.LoginGB.Controls.Add(this.PassWordLB);
            this.LoginGB.Controls.Add(this.PassWordTB);
            this.LoginGB.Controls.Add(this.LoginButton);
            this.LoginGB.Controls.Add(this.AdvancedButton);
            this.LoginGB.Controls.Add(this.LoginStateLB);
            this.LoginGB.Location = new System.Drawing.Point(12, 12);
            this.LoginGB.Name = "LoginGB";
            this.LoginGB.Size = new System.Drawing.Size(436, 110);
            this.LoginGB.TabIndex = 0;
            this.LoginGB.TabStop = false;
            this.LoginGB.Text = "Account";
            // 
            // UserNameLB
            // 
            this.UserNameLB.AutoSize = true;
            this.UserNameLB.Location = new System.Drawing.Point(12, 25);
            this.UserNameLB.Name = "UserNameLB";
            this.UserNameLB.Text = "User name:";
            // 
            // UserNameTB
            // 
            this.UserNameTB.Location = new System.Drawing.Point(100, 22);
            this.UserNameTB.Name = "UserNameTB";
            this.UserNameTB.Size = new System.Drawing.Size(200, 21);
            this.UserNameTB.TabIndex = 1;
            // 
            // PassWordLB
            // 
            this.PassWordLB.AutoSize = true;
            this.PassWordLB.Location = new System.Drawing.Point(12, 53);
            this.PassWordLB.Name = "PassWordLB";
            this.PassWordLB.Text = "Password:";
            // 
            // PassWordTB
            // 
            this.PassWordTB.Location = new System.Drawing.Point(100, 50);
            this.PassWordTB.Name = "PassWordTB";
            this.PassWordTB.Size = new System.Drawing.Size(200, 21);
            this.PassWordTB.TabIndex = 2;
            this.PassWordTB.UseSystemPasswordChar = true;
            // 
            // LoginButton
            // 
            this.LoginButton.Location = new System.Drawing.Point(312, 20);
            this.LoginButton.Name = "LoginButton";
            this.LoginButton.Size = new System.Drawing.Size(110, 25);
            this.LoginButton.TabIndex = 3;
            this.LoginButton.Text = "Sign in";
            this.LoginButton.UseVisualStyleBackColor = true;
            this.LoginButton.Click += new System.EventHandler(this.LoginButton_Click);
            // 
            // AdvancedButton
            // 
            this.AdvancedButton.Location = new System.Drawing.Point(312, 48);
            this.AdvancedButton.Name = "AdvancedButton";
            this.AdvancedButton.Size = new System.Drawing.Size(110, 25);
            this.AdvancedButton.TabIndex = 4;
            this.AdvancedButton.Text = "Advanced...";
            this.AdvancedButton.UseVisualStyleBackColor = true;
            this.AdvancedButton.Click += new System.EventHandler(this.AdvancedButton_Click);
            // 
            // LoginStateLB
            // 
            this.LoginStateLB.AutoSize = true;
            this.LoginStateLB.Location = new System.Drawing.Point(12, 84);
            this.LoginStateLB.Name = "LoginStateLB";
            // 
            // InfoGB
            // 
            this.InfoGB.Controls.Add(this.AccountLB);
            this.InfoGB.Controls.Add(this.UserLB);
            this.InfoGB.Controls.Add(this.ServerFunsLB);
            this.InfoGB.Location = new System.Drawing.Point(12, 128);
            this.InfoGB.Name = "InfoGB";
            this.InfoGB.Size = new System.Drawing.Size(436, 80);
            this.InfoGB.TabIndex = 1;
            this.InfoGB.TabStop = false;
            this.InfoGB.Text = "Account information";
            // 
            // AccountLB
            // 
            this.AccountLB.AutoSize = true;
            this.AccountLB.Location = new System.Drawing.Point(12, 20);
            this.AccountLB.Name = "AccountLB";
            // 
            // UserLB
            // 
            this.UserLB.AutoSize = true;
            this.UserLB.Location = new System.Drawing.Point(12, 38);
            this.UserLB.Name = "UserLB";
            // 
            // ServerFunsLB
            // 
            this.ServerFunsLB.AutoSize = true;
            this.ServerFunsLB.Location = new System.Drawing.Point(12, 56);
            this.ServerFunsLB.Name = "ServerFunsLB";
            // 
            // RulesGB
            // 
            this.RulesGB.Controls.Add(this.AttachmentTypeCB);
            this.RulesGB.Controls.Add(this.AutoTransferCB);
            this.RulesGB.Controls.Add(this.FileTypeCB);
            this.RulesGB.Controls.Add(this.FileFilterTB);
            this.RulesGB.Controls.Add(this.FanWeiCB);
            this.RulesGB.Controls.Add(this.MinSizeNUD);
            this.RulesGB.Controls.Add(this.ToLB);
            this.RulesGB.Controls.Add(this.MaxSizeNUD);
            this.RulesGB.Controls.Add(this.NoLimitLB);
            this.RulesGB.Controls.Add(this.SendMailTipCB);
            this.RulesGB.Controls.Add(this.ValidTimeLB);
            this.RulesGB.Controls.Add(this.ValidTimeCB);
            this.RulesGB.Controls.Add(this.ShareFileLB);
            this.RulesGB.Controls.Add(this.ShareFileTB);
            this.RulesGB.Location = new System.Drawing.Point(12, 214);
            this.RulesGB.Name = "RulesGB";
            this.RulesGB.Size = new System.Drawing.Size(436, 210);
            this.RulesGB.TabIndex = 2;
            this.RulesGB.TabStop = false;
            this.RulesGB.Text = "Upload rules";
            // 
            // AttachmentTypeCB
            // 
            this.AttachmentTypeCB.AutoSize = true;
            this.AttachmentTypeCB.Location = new System.Drawing.Point(12, 20);
            this.AttachmentTypeCB.Name = "AttachmentTypeCB";
            this.AttachmentTypeCB.TabIndex = 0;
            this.AttachmentTypeCB.Text = "Send attachments as cloud links";
            this.AttachmentTypeCB.UseVisualStyleBackColor = true;
            // 
            // AutoTransferCB
            // 
            this.AutoTransferCB.AutoSize = true;
            this.AutoTransferCB.Location = new System.Drawing.Point(12, 44);
            this.AutoTransferCB.Name = "AutoTransferCB";
            this.AutoTransferCB.TabIndex = 1;
            this.AutoTransferCB.Text = "Back up attachments of received mail";
            this.AutoTransferCB.UseVisualStyleBackColor = true;
            // 
            // FileTypeCB
            // 
            this.FileTypeCB.AutoSize = true;
            this.FileTypeCB.Location = new System.Drawing.Point(12, 68);
            this.FileTypeCB.Name = "FileTypeCB";
            this.FileTypeCB.TabIndex = 2;
            this.FileTypeCB.Text = "Skip these file types:";
            this.FileTypeCB.UseVisualStyleBackColor = true;
            this.FileTypeCB.CheckedChanged += new System.EventHandler(this.RuleCB_CheckedChanged);
            // 
            // FileFilterTB
            // 
            this.FileFilterTB.Location = new System.Drawing.Point(180, 66);
            this.FileFilterTB.Name = "FileFilterTB";
            this.FileFilterTB.Size = new System.Drawing.Size(244, 21);
            this.FileFilterTB.TabIndex = 3;
            // 
            // FanWeiCB
            // 
            this.FanWeiCB.AutoSize = true;
            this.FanWeiCB.Location = new System.Drawing.Point(12, 94);
            this.FanWeiCB.Name = "FanWeiCB";
            this.FanWeiCB.TabIndex = 4;
            this.FanWeiCB.Text = "Only sizes from (MB):";
            this.FanWeiCB.UseVisualStyleBackColor = true;
            this.FanWeiCB.CheckedChanged += new System.EventHandler(this.RuleCB_CheckedChanged);
            // 
            // MinSizeNUD
            // 
            this.MinSizeNUD.DecimalPlaces = 1;
            this.MinSizeNUD.Location = new System.Drawing.Point(180, 92);
            this.MinSizeNUD.Maximum = new decimal(new int[] { 1048576, 0, 0, 0 });
            this.MinSizeNUD.Name = "MinSizeNUD";
            this.MinSizeNUD.Size = new System.Drawing.Size(70, 21);
            this.MinSizeNUD.TabIndex = 5;
            // 
            // ToLB
            // 
            this.ToLB.AutoSize = true;
            this.ToLB.Location = new System.Drawing.Point(256, 95);
            this.ToLB.Name = "ToLB";
            this.ToLB.Text = "to";
            // 
            // MaxSizeNUD
            // 
            this.MaxSizeNUD.DecimalPlaces = 1;
            this.MaxSizeNUD.Location = new System.Drawing.Point(280, 92);
            this.MaxSizeNUD.Maximum = new decimal(new int[] { 1048576, 0, 0, 0 });
            this.MaxSizeNUD.Minimum = new decimal(new int[] { 1, 0, 0, -2147483648 });
            this.MaxSizeNUD.Name = "MaxSizeNUD";
            this.MaxSizeNUD.Size = new System.Drawing.Size(70, 21);
            this.MaxSizeNUD.TabIndex = 6;
            // 
            // NoLimitLB
            // 
            this.NoLimitLB.AutoSize = true;
            this.NoLimitLB.Location = new System.Drawing.Point(356, 95);
            this.NoLimitLB.Name = "NoLimitLB";
            this.NoLimitLB.Text = "(-1: no limit)";
            // 
            // SendMailTipCB
            // 
            this.SendMailTipCB.AutoSize = true;
            this.SendMailTipCB.Location = new System.Drawing.Point(12, 120);
            this.SendMailTipCB.Name = "SendMailTipCB";
            this.SendMailTipCB.TabIndex = 7;
            this.SendMailTipCB.Text = "Ask before uploading when sending";
            this.SendMailTipCB.UseVisualStyleBackColor = true;
            // 
            // ValidTimeLB
            // 
            this.ValidTimeLB.AutoSize = true;
            this.ValidTimeLB.Location = new System.Drawing.Point(12, 150);
            this.ValidTimeLB.Name = "ValidTimeLB";
            this.ValidTimeLB.Text = "Links valid for:";
            // 
            // ValidTimeCB
            // 
            this.ValidTimeCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ValidTimeCB.Location = new System.Drawing.Point(180, 147);
            this.ValidTimeCB.Name = "ValidTimeCB";
            this.ValidTimeCB.Size = new System.Drawing.Size(120, 20);
            this.ValidTimeCB.TabIndex = 8;
            // 
            // ShareFileLB
            // 
            this.ShareFileLB.AutoSize = true;
            this.ShareFileLB.Location = new System.Drawing.Point(12, 180);
            this.ShareFileLB.Name = "ShareFileLB";
            this.ShareFileLB.Text = "Drive folder:";
            // 
            // ShareFileTB
            // 
            this.ShareFileTB.Location = new System.Drawing.Point(180, 177);
            this.ShareFileTB.Name = "ShareFileTB";
            this.ShareFileTB.Size = new System.Drawing.Size(244, 21);
            this.ShareFileTB.TabIndex = 9;
            // 
            // OKButton
            // 
            this.OKButton.Location = new System.Drawing.Point(292, 434);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 25);
            this.OKButton.TabIndex = 3;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // CancleButton
            // 
            this.CancleButton.Location = new System.Drawing.Point(373, 434);
            this.CancleButton.Name = "CancleButton";
            this.CancleButton.Size = new System.Drawing.Size(75, 25);
            this.CancleButton.TabIndex = 4;
            this.CancleButton.Text = "Cancel";
            this.CancleButton.UseVisualStyleBackColor = true;
            this.CancleButton.Click += new System.EventHandler(this.CancleButton_Click);
            // 
            // EvritraConfigureForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancleButton;
            this.ClientSize = new System.Drawing.Size(460, 471);
            this.Controls.Add(this.LoginGB);
            this.Controls.Add(this.InfoGB);
            this.Controls.Add(this.RulesGB);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancleButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EvritraConfigureForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cloud attachment settings";
            this.LoginGB.ResumeLayout(false);
            this.LoginGB.PerformLayout();
            this.InfoGB.ResumeLayout(false);
            this.InfoGB.PerformLayout();
            this.RulesGB.ResumeLayout(false);
            this.RulesGB.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MinSizeNUD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxSizeNUD)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox LoginGB;
        private System.Windows.Forms.Label UserNameLB;
        internal System.Windows.Forms.TextBox UserNameTB;
        private System.Windows.Forms.Label PassWordLB;
        internal System.Windows.Forms.TextBox PassWordTB;
        internal System.Windows.Forms.Button LoginButton;
        internal System.Windows.Forms.Button AdvancedButton;
        internal System.Windows.Forms.Label LoginStateLB;
        private System.Windows.Forms.GroupBox InfoGB;
        internal System.Windows.Forms.Label AccountLB;
        internal System.Windows.Forms.Label UserLB;
        internal System.Windows.Forms.Label ServerFunsLB;
        private System.Windows.Forms.GroupBox RulesGB;
        internal System.Windows.Forms.CheckBox AttachmentTypeCB;
        internal System.Windows.Forms.CheckBox AutoTransferCB;
        internal System.Windows.Forms.CheckBox FileTypeCB;
        internal System.Windows.Forms.TextBox FileFilterTB;
        internal System.Windows.Forms.CheckBox FanWeiCB;
        internal System.Windows.Forms.NumericUpDown MinSizeNUD;
        private System.Windows.Forms.Label ToLB;
        internal System.Windows.Forms.NumericUpDown MaxSizeNUD;
        private System.Windows.Forms.Label NoLimitLB;
        internal System.Windows.Forms.CheckBox SendMailTipCB;
        private System.Windows.Forms.Label ValidTimeLB;
        internal System.Windows.Forms.ComboBox ValidTimeCB;
        private System.Windows.Forms.Label ShareFileLB;
        internal System.Windows.Forms.TextBox ShareFileTB;
        internal System.Windows.Forms.Button OKButton;
        internal System.Windows.Forms.Button CancleButton;
    }
}
