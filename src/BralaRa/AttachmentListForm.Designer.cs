namespace BralaRa
{
    partial class AttachmentListForm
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
            this.AttachmentDGV = new System.Windows.Forms.DataGridView();
            this.NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SizeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ProgressColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RestTimeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SpeedColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MainProgressBar = new System.Windows.Forms.ProgressBar();
            this.CloseButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.AttachmentDGV)).BeginInit();
            this.SuspendLayout();
            // 
            // AttachmentDGV
            // 
            this.AttachmentDGV.AllowUserToAddRows = false;
            this.AttachmentDGV.AllowUserToDeleteRows = false;
            this.AttachmentDGV.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.NameColumn,
            this.SizeColumn,
            this.ProgressColumn,
            this.RestTimeColumn,
            this.SpeedColumn});
            this.AttachmentDGV.Location = new System.Drawing.Point(12, 12);
            this.AttachmentDGV.Name = "AttachmentDGV";
            this.AttachmentDGV.ReadOnly = true;
            this.AttachmentDGV.RowHeadersVisible = false;
            this.AttachmentDGV.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.AttachmentDGV.Size = new System.Drawing.Size(536, 220);
            this.AttachmentDGV.TabIndex = 0;
            // 
            // NameColumn
            // 
            this.NameColumn.HeaderText = "Attachment";
            this.NameColumn.Name = "NameColumn";
            this.NameColumn.ReadOnly = true;
            this.NameColumn.Width = 200;
            // 
            // SizeColumn
            // 
            this.SizeColumn.HeaderText = "Size";
            this.SizeColumn.Name = "SizeColumn";
            this.SizeColumn.ReadOnly = true;
            this.SizeColumn.Width = 80;
            // 
            // ProgressColumn
            // 
            this.ProgressColumn.HeaderText = "Progress";
            this.ProgressColumn.Name = "ProgressColumn";
            this.ProgressColumn.ReadOnly = true;
            this.ProgressColumn.Width = 70;
            // 
            // RestTimeColumn
            // 
            this.RestTimeColumn.HeaderText = "Time left";
            this.RestTimeColumn.Name = "RestTimeColumn";
            this.RestTimeColumn.ReadOnly = true;
            this.RestTimeColumn.Width = 90;
            // 
            // SpeedColumn
            // 
            this.SpeedColumn.HeaderText = "Speed";
            this.SpeedColumn.Name = "SpeedColumn";
            this.SpeedColumn.ReadOnly = true;
            this.SpeedColumn.Width = 90;
            // 
            // MainProgressBar
            // 
            this.MainProgressBar.Location = new System.Drawing.Point(12, 242);
            this.MainProgressBar.Name = "MainProgressBar";
            this.MainProgressBar.Size = new System.Drawing.Size(455, 23);
            this.MainProgressBar.TabIndex = 1;
            // 
            // CloseButton
            // 
            this.CloseButton.Location = new System.Drawing.Point(473, 241);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 25);
            this.CloseButton.TabIndex = 2;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // AttachmentListForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 277);
            this.Controls.Add(this.AttachmentDGV);
            this.Controls.Add(this.MainProgressBar);
            this.Controls.Add(this.CloseButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AttachmentListForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Attachments being uploaded";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AttachmentListForm_FormClosed);
            this.Load += new System.EventHandler(this.AttachmentListForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.AttachmentDGV)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        internal System.Windows.Forms.DataGridView AttachmentDGV;
        private System.Windows.Forms.DataGridViewTextBoxColumn NameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn SizeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ProgressColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn RestTimeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn SpeedColumn;
        internal System.Windows.Forms.ProgressBar MainProgressBar;
        private System.Windows.Forms.Button CloseButton;
    }
}
