namespace MelbeNex
{
    partial class EvritraAwaitForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EvritraAwaitForm));
            RalreRio.ProgressBarColorTable progressBarColorTable1 = new RalreRio.ProgressBarColorTable();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewProgressBarColumn1 = new DataGridViewProgressBarColumn();
            this.listViewEx1 = new BralaRa.NetControls.Contols.ListViewEx();
            this.ProgressLb = new System.Windows.Forms.Label();
            this.MainProgressBar = new BralaRa.NetControls.Contols.ProgressBarEx();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.dgv = new System.Windows.Forms.DataGridView();
            this.AttachmentName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UploadProgress = new DataGridViewProgressBarColumn();
            this.AttachmentSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewProgressBarColumn2 = new DataGridViewProgressBarColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CancleOneTaskButton = new BralaRa.NetControls.Contols.ButtonEx();
            this.CancleTaskButton = new BralaRa.NetControls.Contols.ButtonEx();
            this.OpenButton = new BralaRa.NetControls.Contols.ButtonEx();
            this.CloseButton = new BralaRa.NetControls.Contols.ButtonEx();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.FormCloseButton = new BralaRa.NetControls.Contols.ButtonEx();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dataGridViewTextBoxColumn3
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // dataGridViewProgressBarColumn1
            // 
            resources.ApplyResources(this.dataGridViewProgressBarColumn1, "dataGridViewProgressBarColumn1");
            this.dataGridViewProgressBarColumn1.Maximum = ((long)(100));
            this.dataGridViewProgressBarColumn1.Minimum = ((long)(0));
            this.dataGridViewProgressBarColumn1.Name = "dataGridViewProgressBarColumn1";
            // 
            // listViewEx1
            // 
            this.listViewEx1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.listViewEx1, "listViewEx1");
            this.listViewEx1.Name = "listViewEx1";
            this.listViewEx1.PanelHeight = 0;
            this.listViewEx1.VScrollValue = 0;
            // 
            // ProgressLb
            // 
            resources.ApplyResources(this.ProgressLb, "ProgressLb");
            this.ProgressLb.BackColor = System.Drawing.Color.White;
            this.ProgressLb.Name = "ProgressLb";
            // 
            // MainProgressBar
            // 
            this.MainProgressBar.BackColor = System.Drawing.Color.White;
            this.MainProgressBar.ColorTable = progressBarColorTable1;
            resources.ApplyResources(this.MainProgressBar, "MainProgressBar");
            this.MainProgressBar.Name = "MainProgressBar";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.dgv);
            this.panel2.Controls.Add(this.listViewEx1);
            this.panel2.Controls.Add(this.dataGridView1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // dgv
            // 
            this.dgv.AllowUserToAddRows = false;
            this.dgv.AllowUserToDeleteRows = false;
            this.dgv.AllowUserToResizeColumns = false;
            this.dgv.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            this.dgv.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv.BackgroundColor = System.Drawing.Color.White;
            this.dgv.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.ColumnHeadersVisible = false;
            this.dgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.AttachmentName,
            this.UploadProgress,
            this.AttachmentSize});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgv.GridColor = System.Drawing.Color.White;
            resources.ApplyResources(this.dgv, "dgv");
            this.dgv.Name = "dgv";
            this.dgv.ReadOnly = true;
            this.dgv.RowHeadersVisible = false;
            this.dgv.RowTemplate.Height = 10;
            this.dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv.SelectionChanged += new System.EventHandler(this.dgv_SelectionChanged);
            // 
            // AttachmentName
            // 
            resources.ApplyResources(this.AttachmentName, "AttachmentName");
            this.AttachmentName.Name = "AttachmentName";
            this.AttachmentName.ReadOnly = true;
            // 
            // UploadProgress
            // 
            resources.ApplyResources(this.UploadProgress, "UploadProgress");
            this.UploadProgress.Maximum = ((long)(100));
            this.UploadProgress.Minimum = ((long)(0));
            this.UploadProgress.Name = "UploadProgress";
            this.UploadProgress.ReadOnly = true;
            // 
            // AttachmentSize
            // 
            resources.ApplyResources(this.AttachmentSize, "AttachmentSize");
            this.AttachmentSize.Name = "AttachmentSize";
            this.AttachmentSize.ReadOnly = true;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView1.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.ColumnHeadersVisible = false;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn4,
            this.dataGridViewProgressBarColumn2,
            this.dataGridViewTextBoxColumn5});
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView1.GridColor = System.Drawing.Color.White;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 10;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // dataGridViewTextBoxColumn4
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // dataGridViewProgressBarColumn2
            // 
            resources.ApplyResources(this.dataGridViewProgressBarColumn2, "dataGridViewProgressBarColumn2");
            this.dataGridViewProgressBarColumn2.Maximum = ((long)(100));
            this.dataGridViewProgressBarColumn2.Minimum = ((long)(0));
            this.dataGridViewProgressBarColumn2.Name = "dataGridViewProgressBarColumn2";
            this.dataGridViewProgressBarColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn5
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            // 
            // CancleOneTaskButton
            // 
            this.CancleOneTaskButton.BackColor = System.Drawing.Color.Transparent;
            this.CancleOneTaskButton.BackgroundImage = BralaRa.Properties.Resources.BtnBg76_27_Normal;
            resources.ApplyResources(this.CancleOneTaskButton, "CancleOneTaskButton");
            this.CancleOneTaskButton.FlatAppearance.BorderSize = 0;
            this.CancleOneTaskButton.Name = "CancleOneTaskButton";
            this.CancleOneTaskButton.TabStop = false;
            this.CancleOneTaskButton.UseVisualStyleBackColor = false;
            this.CancleOneTaskButton.EnabledChanged += new System.EventHandler(this.CancleTaskButton_EnabledChanged);
            this.CancleOneTaskButton.Click += new System.EventHandler(this.CancleOneTaskButton_Click);
            this.CancleOneTaskButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CancleTaskButton_MouseDown);
            this.CancleOneTaskButton.MouseEnter += new System.EventHandler(this.CancleTaskButton_MouseEnter);
            this.CancleOneTaskButton.MouseLeave += new System.EventHandler(this.CancleTaskButton_MouseLeave);
            this.CancleOneTaskButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CancleTaskButton_MouseUp);
            // 
            // CancleTaskButton
            // 
            this.CancleTaskButton.BackColor = System.Drawing.Color.Transparent;
            this.CancleTaskButton.BackgroundImage = BralaRa.Properties.Resources.BtnBg76_27_Normal;
            resources.ApplyResources(this.CancleTaskButton, "CancleTaskButton");
            this.CancleTaskButton.FlatAppearance.BorderSize = 0;
            this.CancleTaskButton.Name = "CancleTaskButton";
            this.CancleTaskButton.TabStop = false;
            this.CancleTaskButton.UseVisualStyleBackColor = false;
            this.CancleTaskButton.EnabledChanged += new System.EventHandler(this.CancleTaskButton_EnabledChanged);
            this.CancleTaskButton.Click += new System.EventHandler(this.CancleTaskButton_Click);
            this.CancleTaskButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CancleTaskButton_MouseDown);
            this.CancleTaskButton.MouseEnter += new System.EventHandler(this.CancleTaskButton_MouseEnter);
            this.CancleTaskButton.MouseLeave += new System.EventHandler(this.CancleTaskButton_MouseLeave);
            this.CancleTaskButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CancleTaskButton_MouseUp);
            // 
            // OpenButton
            // 
            this.OpenButton.BackColor = System.Drawing.Color.Transparent;
            this.OpenButton.BackgroundImage = BralaRa.Properties.Resources.BtnBg120_20_Normal;
            resources.ApplyResources(this.OpenButton, "OpenButton");
            this.OpenButton.FlatAppearance.BorderSize = 0;
            this.OpenButton.Name = "OpenButton";
            this.OpenButton.TabStop = false;
            this.OpenButton.UseVisualStyleBackColor = false;
            this.OpenButton.EnabledChanged += new System.EventHandler(this.CloseButton_EnabledChanged);
            this.OpenButton.Click += new System.EventHandler(this.OpenButton_Click);
            this.OpenButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CloseButton_MouseDown);
            this.OpenButton.MouseEnter += new System.EventHandler(this.CloseButton_MouseEnter);
            this.OpenButton.MouseLeave += new System.EventHandler(this.CloseButton_MouseLeave);
            this.OpenButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CloseButton_MouseUp);
            // 
            // CloseButton
            // 
            this.CloseButton.BackColor = System.Drawing.Color.White;
            this.CloseButton.BackgroundImage = BralaRa.Properties.Resources.BtnBg120_20_Normal;
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.TabStop = false;
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.EnabledChanged += new System.EventHandler(this.CloseButton_EnabledChanged);
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            this.CloseButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CloseButton_MouseDown);
            this.CloseButton.MouseEnter += new System.EventHandler(this.CloseButton_MouseEnter);
            this.CloseButton.MouseLeave += new System.EventHandler(this.CloseButton_MouseLeave);
            this.CloseButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CloseButton_MouseUp);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Transparent;
            this.panel3.BackgroundImage = BralaRa.Properties.Resources.LocalFolderProgressBg;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Controls.Add(this.label1);
            this.panel3.Controls.Add(this.FormCloseButton);
            this.panel3.Name = "panel3";
            this.panel3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EvritraAwaitForm_MouseDown);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Name = "label1";
            // 
            // FormCloseButton
            // 
            this.FormCloseButton.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.FormCloseButton, "FormCloseButton");
            this.FormCloseButton.FlatAppearance.BorderSize = 0;
            this.FormCloseButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.FormCloseButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.FormCloseButton.Name = "FormCloseButton";
            this.FormCloseButton.TabStop = false;
            this.FormCloseButton.UseVisualStyleBackColor = false;
            this.FormCloseButton.Click += new System.EventHandler(this.FormCloseButton_Click);
            this.FormCloseButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormCloseButton_MouseDown);
            this.FormCloseButton.MouseEnter += new System.EventHandler(this.FormCloseButton_MouseEnter);
            this.FormCloseButton.MouseLeave += new System.EventHandler(this.FormCloseButton_MouseLeave);
            this.FormCloseButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormCloseButton_MouseUp);
            // 
            // EvritraAwaitForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.CancleOneTaskButton);
            this.Controls.Add(this.CancleTaskButton);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.OpenButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.MainProgressBar);
            this.Controls.Add(this.ProgressLb);
            this.Controls.Add(this.panel3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EvritraAwaitForm";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EvritraAwaitForm_MouseDown);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewProgressBarColumn dataGridViewProgressBarColumn1;
        private BralaRa.NetControls.Contols.ListViewEx listViewEx1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label ProgressLb;
        private BralaRa.NetControls.Contols.ProgressBarEx MainProgressBar;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.DataGridView dgv;
        private System.Windows.Forms.DataGridViewTextBoxColumn AttachmentName;
        private DataGridViewProgressBarColumn UploadProgress;
        private System.Windows.Forms.DataGridViewTextBoxColumn AttachmentSize;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private DataGridViewProgressBarColumn dataGridViewProgressBarColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.Label label1;
        private BralaRa.NetControls.Contols.ButtonEx CloseButton;
        private BralaRa.NetControls.Contols.ButtonEx OpenButton;
        private BralaRa.NetControls.Contols.ButtonEx CancleTaskButton;
        private BralaRa.NetControls.Contols.ButtonEx CancleOneTaskButton;
        private BralaRa.NetControls.Contols.ButtonEx FormCloseButton;
    }
}
