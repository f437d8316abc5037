namespace BralaRa.Forms
{
    partial class RedPointForm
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
            this.ProgressLB = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ProgressLB
            // 
            this.ProgressLB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ProgressLB.ForeColor = System.Drawing.Color.White;
            this.ProgressLB.Name = "ProgressLB";
            this.ProgressLB.Text = "0%";
            this.ProgressLB.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // RedPointForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Red;
            this.ClientSize = new System.Drawing.Size(48, 24);
            this.Controls.Add(this.ProgressLB);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "RedPointForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        #endregion

        internal System.Windows.Forms.Label ProgressLB;
    }
}
