namespace BralaRa.Forms
{
    partial class EvritraExplorerForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EvritraExplorerForm));
            this.labelPrompt = new System.Windows.Forms.Label();
            this.labelAuth = new System.Windows.Forms.Label();
            this.cbPreviewLink = new BralaRa.NetControls.Contols.CheckBoxEx();
            this.cbDownlaodLink = new BralaRa.NetControls.Contols.CheckBoxEx();
            this.cbUploadLink = new BralaRa.NetControls.Contols.CheckBoxEx();
            this.RightLine = new System.Windows.Forms.Panel();
            this.BottomLine = new System.Windows.Forms.Panel();
            this.LeftLine = new System.Windows.Forms.Panel();
            this.TopLine = new System.Windows.Forms.Panel();
            this.TitleLB = new System.Windows.Forms.Label();
            this.FormCloseButton = new BralaRa.NetControls.Contols.ButtonEx();
            this.MultiExplorerTreeView = new MultiSelectTreeView();
            this.ExplorerTreeView = new System.Windows.Forms.TreeView();
            this.OKButton = new BralaRa.NetControls.Contols.ButtonEx();
            this.CancleButton = new BralaRa.NetControls.Contols.ButtonEx();
            this.CreateFolderButton = new BralaRa.NetControls.Contols.ButtonEx();
            this.DeleteFolderButton = new BralaRa.NetControls.Contols.ButtonEx();
            this.SuspendLayout();
            // 
            // labelPrompt
            // 
            resources.ApplyResources(this.labelPrompt, "labelPrompt");
            this.labelPrompt.BackColor = System.Drawing.Color.Transparent;
            this.labelPrompt.ForeColor = System.Drawing.Color.Red;
            this.labelPrompt.Name = "labelPrompt";
            // 
            // labelAuth
            // 
            resources.ApplyResources(this.labelAuth, "labelAuth");
            this.labelAuth.BackColor = System.Drawing.Color.Transparent;
            this.labelAuth.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelAuth.Name = "labelAuth";
            // 
            // cbPreviewLink
            // 
            resources.ApplyResources(this.cbPreviewLink, "cbPreviewLink");
            this.cbPreviewLink.BackColor = System.Drawing.Color.Transparent;
            this.cbPreviewLink.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(161)))), ((int)(((byte)(224)))));
            this.cbPreviewLink.BorderBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(161)))), ((int)(((byte)(224)))));
            this.cbPreviewLink.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.cbPreviewLink.Name = "cbPreviewLink";
            this.cbPreviewLink.UseVisualStyleBackColor = false;
            this.cbPreviewLink.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // cbDownlaodLink
            // 
            resources.ApplyResources(this.cbDownlaodLink, "cbDownlaodLink");
            this.cbDownlaodLink.BackColor = System.Drawing.Color.Transparent;
            this.cbDownlaodLink.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(161)))), ((int)(((byte)(224)))));
            this.cbDownlaodLink.BorderBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(161)))), ((int)(((byte)(224)))));
            this.cbDownlaodLink.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.cbDownlaodLink.Name = "cbDownlaodLink";
            this.cbDownlaodLink.UseVisualStyleBackColor = false;
            this.cbDownlaodLink.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // cbUploadLink
            // 
            resources.ApplyResources(this.cbUploadLink, "cbUploadLink");
            this.cbUploadLink.BackColor = System.Drawing.Color.Transparent;
            this.cbUploadLink.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(161)))), ((int)(((byte)(224)))));
            this.cbUploadLink.BorderBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(161)))), ((int)(((byte)(224)))));
            this.cbUploadLink.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.cbUploadLink.Name = "cbUploadLink";
            this.cbUploadLink.UseVisualStyleBackColor = false;
            this.cbUploadLink.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // RightLine
            // 
            resources.ApplyResources(this.RightLine, "RightLine");
            this.RightLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.RightLine.Name = "RightLine";
            // 
            // BottomLine
            // 
            resources.ApplyResources(this.BottomLine, "BottomLine");
            this.BottomLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.BottomLine.Name = "BottomLine";
            // 
            // LeftLine
            // 
            resources.ApplyResources(this.LeftLine, "LeftLine");
            this.LeftLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.LeftLine.Name = "LeftLine";
            // 
            // TopLine
            // 
            resources.ApplyResources(this.TopLine, "TopLine");
            this.TopLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.TopLine.Name = "TopLine";
            // 
            // TitleLB
            // 
            resources.ApplyResources(this.TitleLB, "TitleLB");
            this.TitleLB.BackColor = System.Drawing.Color.Transparent;
            this.TitleLB.ForeColor = System.Drawing.Color.White;
            this.TitleLB.Name = "TitleLB";
            // 
            // FormCloseButton
            // 
            resources.ApplyResources(this.FormCloseButton, "FormCloseButton");
            this.FormCloseButton.BackColor = System.Drawing.Color.Transparent;
            this.FormCloseButton.BackgroundImage = global::BralaRa.Properties.Resources.SettingClose_Normal;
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
            // MultiExplorerTreeView
            // 
            resources.ApplyResources(this.MultiExplorerTreeView, "MultiExplorerTreeView");
            this.MultiExplorerTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.MultiExplorerTreeView.HideSelection = false;
            this.MultiExplorerTreeView.ItemHeight = 16;
            this.MultiExplorerTreeView.Name = "MultiExplorerTreeView";
            this.MultiExplorerTreeView.SelectedNodes = ((System.Collections.ArrayList)(resources.GetObject("MultiExplorerTreeView.SelectedNodes")));
            this.MultiExplorerTreeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.ExplorerTreeView_BeforeExpand);
            this.MultiExplorerTreeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.MultiExplorerTreeView_AfterExpand);
            this.MultiExplorerTreeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.MultiExplorerTreeView_BeforeSelect);
            this.MultiExplorerTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.MultiExplorerTreeView_AfterSelect);
            this.MultiExplorerTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.MultiExplorerTreeView_NodeMouseClick);
            // 
            // ExplorerTreeView
            // 
            resources.ApplyResources(this.ExplorerTreeView, "ExplorerTreeView");
            this.ExplorerTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ExplorerTreeView.HideSelection = false;
            this.ExplorerTreeView.ItemHeight = 16;
            this.ExplorerTreeView.LabelEdit = true;
            this.ExplorerTreeView.Name = "ExplorerTreeView";
            this.ExplorerTreeView.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.ExplorerTreeView_BeforeLabelEdit);
            this.ExplorerTreeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.ExplorerTreeView_AfterLabelEdit);
            this.ExplorerTreeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.ExplorerTreeView_BeforeExpand);
            this.ExplorerTreeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.MultiExplorerTreeView_AfterExpand);
            this.ExplorerTreeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.ExplorerTreeView_BeforeSelect);
            this.ExplorerTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ExplorerTreeView_AfterSelect);
            this.ExplorerTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.MultiExplorerTreeView_NodeMouseClick);
            // 
            // OKButton
            // 
            resources.ApplyResources(this.OKButton, "OKButton");
            this.OKButton.BackColor = System.Drawing.Color.Transparent;
            this.OKButton.BackgroundImage = global::BralaRa.Properties.Resources.BtnBg76_27_Normal;
            this.OKButton.FlatAppearance.BorderSize = 0;
            this.OKButton.Name = "OKButton";
            this.OKButton.TabStop = false;
            this.OKButton.UseVisualStyleBackColor = false;
            this.OKButton.EnabledChanged += new System.EventHandler(this.OKButton_EnabledChanged);
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            this.OKButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OKButton_MouseDown);
            this.OKButton.MouseEnter += new System.EventHandler(this.OKButton_MouseEnter);
            this.OKButton.MouseLeave += new System.EventHandler(this.OKButton_MouseLeave);
            this.OKButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OKButton_MouseUp);
            // 
            // CancleButton
            // 
            resources.ApplyResources(this.CancleButton, "CancleButton");
            this.CancleButton.BackColor = System.Drawing.Color.Transparent;
            this.CancleButton.BackgroundImage = global::BralaRa.Properties.Resources.BtnBg76_27_Normal;
            this.CancleButton.FlatAppearance.BorderSize = 0;
            this.CancleButton.Name = "CancleButton";
            this.CancleButton.TabStop = false;
            this.CancleButton.UseVisualStyleBackColor = false;
            this.CancleButton.EnabledChanged += new System.EventHandler(this.OKButton_EnabledChanged);
            this.CancleButton.Click += new System.EventHandler(this.CancleButton_Click);
            this.CancleButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OKButton_MouseDown);
            this.CancleButton.MouseEnter += new System.EventHandler(this.OKButton_MouseEnter);
            this.CancleButton.MouseLeave += new System.EventHandler(this.OKButton_MouseLeave);
            this.CancleButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OKButton_MouseUp);
            // 
            // CreateFolderButton
            // 
            resources.ApplyResources(this.CreateFolderButton, "CreateFolderButton");
            this.CreateFolderButton.BackColor = System.Drawing.Color.Transparent;
            this.CreateFolderButton.BackgroundImage = global::BralaRa.Properties.Resources.BtnBg80_24_Normal;
            this.CreateFolderButton.FlatAppearance.BorderSize = 0;
            this.CreateFolderButton.Name = "CreateFolderButton";
            this.CreateFolderButton.TabStop = false;
            this.CreateFolderButton.UseVisualStyleBackColor = false;
            this.CreateFolderButton.EnabledChanged += new System.EventHandler(this.CreateFolderButton_EnabledChanged);
            this.CreateFolderButton.Click += new System.EventHandler(this.CreateFolderButton_Click);
            this.CreateFolderButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CreateFolderButton_MouseDown);
            this.CreateFolderButton.MouseEnter += new System.EventHandler(this.CreateFolderButton_MouseEnter);
            this.CreateFolderButton.MouseLeave += new System.EventHandler(this.CreateFolderButton_MouseLeave);
            this.CreateFolderButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CreateFolderButton_MouseUp);
            // 
            // DeleteFolderButton
            // 
            resources.ApplyResources(this.DeleteFolderButton, "DeleteFolderButton");
            this.DeleteFolderButton.BackColor = System.Drawing.Color.Transparent;
            this.DeleteFolderButton.BackgroundImage = global::BralaRa.Properties.Resources.BtnBg80_24_Normal;
            this.DeleteFolderButton.FlatAppearance.BorderSize = 0;
            this.DeleteFolderButton.Name = "DeleteFolderButton";
            this.DeleteFolderButton.TabStop = false;
            this.DeleteFolderButton.UseVisualStyleBackColor = false;
            this.DeleteFolderButton.EnabledChanged += new System.EventHandler(this.CreateFolderButton_EnabledChanged);
            this.DeleteFolderButton.Click += new System.EventHandler(this.DeleteFolderButton_Click);
            this.DeleteFolderButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CreateFolderButton_MouseDown);
            this.DeleteFolderButton.MouseEnter += new System.EventHandler(this.CreateFolderButton_MouseEnter);
            this.DeleteFolderButton.MouseLeave += new System.EventHandler(this.CreateFolderButton_MouseLeave);
            this.DeleteFolderButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CreateFolderButton_MouseUp);
            // 
            // EvritraExplorerForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::BralaRa.Properties.Resources.NetFolder;
            this.Controls.Add(this.labelPrompt);
            this.Controls.Add(this.labelAuth);
            this.Controls.Add(this.cbPreviewLink);
            this.Controls.Add(this.cbDownlaodLink);
            this.Controls.Add(this.cbUploadLink);
            this.Controls.Add(this.RightLine);
            this.Controls.Add(this.BottomLine);
            this.Controls.Add(this.LeftLine);
            this.Controls.Add(this.TopLine);
            this.Controls.Add(this.TitleLB);
            this.Controls.Add(this.FormCloseButton);
            this.Controls.Add(this.MultiExplorerTreeView);
            this.Controls.Add(this.DeleteFolderButton);
            this.Controls.Add(this.CreateFolderButton);
            this.Controls.Add(this.CancleButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.ExplorerTreeView);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EvritraExplorerForm";
            this.Load += new System.EventHandler(this.EvritraExplorerForm_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EvritraExplorerForm_MouseDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TreeView ExplorerTreeView;
        private System.Windows.Forms.Label TitleLB;
        private System.Windows.Forms.Panel TopLine;
        private System.Windows.Forms.Panel BottomLine;
        private System.Windows.Forms.Panel LeftLine;
        private System.Windows.Forms.Panel RightLine;
        private BralaRa.NetControls.Contols.CheckBoxEx cbUploadLink;
        private BralaRa.NetControls.Contols.CheckBoxEx cbDownlaodLink;
        private BralaRa.NetControls.Contols.CheckBoxEx cbPreviewLink;
        private BralaRa.NetControls.Contols.ButtonEx OKButton;
        private BralaRa.NetControls.Contols.ButtonEx CancleButton;
        private BralaRa.NetControls.Contols.ButtonEx CreateFolderButton;
        private BralaRa.NetControls.Contols.ButtonEx DeleteFolderButton;
        private BralaRa.NetControls.Contols.ButtonEx FormCloseButton;
        private System.Windows.Forms.Label labelAuth;
        private System.Windows.Forms.Label labelPrompt;
        private MultiSelectTreeView MultiExplorerTreeView;
    }
}
