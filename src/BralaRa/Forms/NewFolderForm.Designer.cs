namespace BralaRa.Forms
{
    partial class NewFolderForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewFolderForm));
            this.label1 = new System.Windows.Forms.Label();
            this.NewFolderButton = new BralaRa.NetControls.Contols.ButtonEx();
            this.CancleButton = new BralaRa.NetControls.Contols.ButtonEx();
            this.NewFolderNameTB = new BralaRa.NetControls.Contols.TextBoxEx();
            this.FormCloseButton = new BralaRa.NetControls.Contols.ButtonEx();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // NewFolderButton
            // 
            this.NewFolderButton.BackColor = System.Drawing.Color.Transparent;
            this.NewFolderButton.BackgroundImage = global::BralaRa.Properties.Resources.BtnBg76_27_Normal;
            resources.ApplyResources(this.NewFolderButton, "NewFolderButton");
            this.NewFolderButton.FlatAppearance.BorderSize = 0;
            this.NewFolderButton.Name = "NewFolderButton";
            this.NewFolderButton.TabStop = false;
            this.NewFolderButton.UseVisualStyleBackColor = false;
            this.NewFolderButton.EnabledChanged += new System.EventHandler(this.NewFolderButton_EnabledChanged);
            this.NewFolderButton.Click += new System.EventHandler(this.NewFolderButton_Click);
            this.NewFolderButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.NewFolderButton_MouseDown);
            this.NewFolderButton.MouseEnter += new System.EventHandler(this.NewFolderButton_MouseEnter);
            this.NewFolderButton.MouseLeave += new System.EventHandler(this.NewFolderButton_MouseLeave);
            this.NewFolderButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.NewFolderButton_MouseUp);
            // 
            // CancleButton
            // 
            this.CancleButton.BackColor = System.Drawing.Color.Transparent;
            this.CancleButton.BackgroundImage = global::BralaRa.Properties.Resources.BtnBg76_27_Normal;
            resources.ApplyResources(this.CancleButton, "CancleButton");
            this.CancleButton.FlatAppearance.BorderSize = 0;
            this.CancleButton.Name = "CancleButton";
            this.CancleButton.TabStop = false;
            this.CancleButton.UseVisualStyleBackColor = false;
            this.CancleButton.Click += new System.EventHandler(this.CancleButton_Click);
            // 
            // NewFolderNameTB
            // 
            this.NewFolderNameTB.BackColor = System.Drawing.Color.Transparent;
            this.NewFolderNameTB.IsPassWord = false;
            resources.ApplyResources(this.NewFolderNameTB, "NewFolderNameTB");
            this.NewFolderNameTB.Name = "NewFolderNameTB";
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
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Name = "label2";
            // 
            // NewFolderForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::BralaRa.Properties.Resources.newFolderBg;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.FormCloseButton);
            this.Controls.Add(this.NewFolderNameTB);
            this.Controls.Add(this.CancleButton);
            this.Controls.Add(this.NewFolderButton);
            this.Controls.Add(this.label1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewFolderForm";
            this.Load += new System.EventHandler(this.NewFolderForm_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.NewFolderForm_MouseDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        public BralaRa.NetControls.Contols.TextBoxEx NewFolderNameTB;
        private System.Windows.Forms.Label label2;
        private BralaRa.NetControls.Contols.ButtonEx NewFolderButton;
        private BralaRa.NetControls.Contols.ButtonEx CancleButton;
        private BralaRa.NetControls.Contols.ButtonEx FormCloseButton;
    }
}
