namespace BralaRa.Forms
{
    partial class SendMailTipForm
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
            this.TipLB = new System.Windows.Forms.Label();
            this.UploadButton = new System.Windows.Forms.Button();
            this.AttachButton = new System.Windows.Forms.Button();
            this.NoSendButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // TipLB
            // 
            this.TipLB.Location = new System.Drawing.Point(12, 12);
            this.TipLB.Name = "TipLB";
            this.TipLB.Size = new System.Drawing.Size(396, 60);
            // 
            // UploadButton
            // 
            this.UploadButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.UploadButton.Location = new System.Drawing.Point(12, 80);
            this.UploadButton.Name = "UploadButton";
            this.UploadButton.Size = new System.Drawing.Size(128, 25);
            this.UploadButton.TabIndex = 0;
            this.UploadButton.Text = "Upload and send";
            this.UploadButton.UseVisualStyleBackColor = true;
            // 
            // AttachButton
            // 
            this.AttachButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.AttachButton.Location = new System.Drawing.Point(146, 80);
            this.AttachButton.Name = "AttachButton";
            this.AttachButton.Size = new System.Drawing.Size(128, 25);
            this.AttachButton.TabIndex = 1;
            this.AttachButton.Text = "Send as attachments";
            this.AttachButton.UseVisualStyleBackColor = true;
            // 
            // NoSendButton
            // 
            this.NoSendButton.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.NoSendButton.Location = new System.Drawing.Point(280, 80);
            this.NoSendButton.Name = "NoSendButton";
            this.NoSendButton.Size = new System.Drawing.Size(128, 25);
            this.NoSendButton.TabIndex = 2;
            this.NoSendButton.Text = "Don't send";
            this.NoSendButton.UseVisualStyleBackColor = true;
            // 
            // SendMailTipForm
            // 
            this.AcceptButton = this.UploadButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 117);
            this.ControlBox = false;
            this.Controls.Add(this.TipLB);
            this.Controls.Add(this.UploadButton);
            this.Controls.Add(this.AttachButton);
            this.Controls.Add(this.NoSendButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SendMailTipForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Send mail";
            this.ResumeLayout(false);

        }

        #endregion

        internal System.Windows.Forms.Label TipLB;
        internal System.Windows.Forms.Button UploadButton;
        internal System.Windows.Forms.Button AttachButton;
        internal System.Windows.Forms.Button NoSendButton;
    }
}
