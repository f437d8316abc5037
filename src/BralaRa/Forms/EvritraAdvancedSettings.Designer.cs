namespace BralaRa.Forms
{
    partial class EvritraAdvancedSettings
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EvritraAdvancedSettings));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.ProxySetTabPage = new System.Windows.Forms.TabPage();
            this.ProxyCheckPasswordCB = new System.Windows.Forms.CheckBox();
            this.ProxyPasswordTB = new System.Windows.Forms.TextBox();
            this.ProxyPortTB = new System.Windows.Forms.TextBox();
            this.ProxyUserTB = new System.Windows.Forms.TextBox();
            this.ProxyAddressTB = new System.Windows.Forms.TextBox();
            this.ProxyTypeCB = new System.Windows.Forms.ComboBox();
            this.ManualProxyRB = new System.Windows.Forms.RadioButton();
            this.AutoProxyRB = new System.Windows.Forms.RadioButton();
            this.ProxyPasswordLB = new System.Windows.Forms.Label();
            this.NoUseProxyRB = new System.Windows.Forms.RadioButton();
            this.ProxyUserLB = new System.Windows.Forms.Label();
            this.ProxyPortLB = new System.Windows.Forms.Label();
            this.ProxyAddressLB = new System.Windows.Forms.Label();
            this.ProxyTypeLB = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.ServerSetTabPage = new System.Windows.Forms.TabPage();
            this.RestoreDefaultButton = new System.Windows.Forms.Button();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.UseCertificationCB = new System.Windows.Forms.CheckBox();
            this.CertificationAddressTB = new System.Windows.Forms.TextBox();
            this.EvritraServerAddressTB = new System.Windows.Forms.TextBox();
            this.CertificationAddressLB = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancleButton = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.ProxySetTabPage.SuspendLayout();
            this.ServerSetTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.ProxySetTabPage);
            this.tabControl1.Controls.Add(this.ServerSetTabPage);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // ProxySetTabPage
            // 
            resources.ApplyResources(this.ProxySetTabPage, "ProxySetTabPage");
            this.ProxySetTabPage.Controls.Add(this.ProxyCheckPasswordCB);
            this.ProxySetTabPage.Controls.Add(this.ProxyPasswordTB);
            this.ProxySetTabPage.Controls.Add(this.ProxyPortTB);
            this.ProxySetTabPage.Controls.Add(this.ProxyUserTB);
            this.ProxySetTabPage.Controls.Add(this.ProxyAddressTB);
            this.ProxySetTabPage.Controls.Add(this.ProxyTypeCB);
            this.ProxySetTabPage.Controls.Add(this.ManualProxyRB);
            this.ProxySetTabPage.Controls.Add(this.AutoProxyRB);
            this.ProxySetTabPage.Controls.Add(this.ProxyPasswordLB);
            this.ProxySetTabPage.Controls.Add(this.NoUseProxyRB);
            this.ProxySetTabPage.Controls.Add(this.ProxyUserLB);
            this.ProxySetTabPage.Controls.Add(this.ProxyPortLB);
            this.ProxySetTabPage.Controls.Add(this.ProxyAddressLB);
            this.ProxySetTabPage.Controls.Add(this.ProxyTypeLB);
            this.ProxySetTabPage.Controls.Add(this.label1);
            this.ProxySetTabPage.Name = "ProxySetTabPage";
            this.ProxySetTabPage.UseVisualStyleBackColor = true;
            // 
            // ProxyCheckPasswordCB
            // 
            resources.ApplyResources(this.ProxyCheckPasswordCB, "ProxyCheckPasswordCB");
            this.ProxyCheckPasswordCB.Name = "ProxyCheckPasswordCB";
            this.ProxyCheckPasswordCB.UseVisualStyleBackColor = true;
            this.ProxyCheckPasswordCB.Click += new System.EventHandler(this.ProxyCheckPasswordCB_Click);
            // 
            // ProxyPasswordTB
            // 
            resources.ApplyResources(this.ProxyPasswordTB, "ProxyPasswordTB");
            this.ProxyPasswordTB.Name = "ProxyPasswordTB";
            // 
            // ProxyPortTB
            // 
            resources.ApplyResources(this.ProxyPortTB, "ProxyPortTB");
            this.ProxyPortTB.Name = "ProxyPortTB";
            // 
            // ProxyUserTB
            // 
            resources.ApplyResources(this.ProxyUserTB, "ProxyUserTB");
            this.ProxyUserTB.Name = "ProxyUserTB";
            // 
            // ProxyAddressTB
            // 
            resources.ApplyResources(this.ProxyAddressTB, "ProxyAddressTB");
            this.ProxyAddressTB.Name = "ProxyAddressTB";
            // 
            // ProxyTypeCB
            // 
            resources.ApplyResources(this.ProxyTypeCB, "ProxyTypeCB");
            this.ProxyTypeCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ProxyTypeCB.FormattingEnabled = true;
            this.ProxyTypeCB.Items.AddRange(new object[] {
            resources.GetString("ProxyTypeCB.Items")});
            this.ProxyTypeCB.Name = "ProxyTypeCB";
            this.ProxyTypeCB.SelectionChangeCommitted += new System.EventHandler(this.ProxyTypeCB_SelectionChangeCommitted);
            // 
            // ManualProxyRB
            // 
            resources.ApplyResources(this.ManualProxyRB, "ManualProxyRB");
            this.ManualProxyRB.Name = "ManualProxyRB";
            this.ManualProxyRB.UseVisualStyleBackColor = true;
            this.ManualProxyRB.Click += new System.EventHandler(this.ManualProxyRB_Click);
            // 
            // AutoProxyRB
            // 
            resources.ApplyResources(this.AutoProxyRB, "AutoProxyRB");
            this.AutoProxyRB.Checked = true;
            this.AutoProxyRB.Name = "AutoProxyRB";
            this.AutoProxyRB.TabStop = true;
            this.AutoProxyRB.UseVisualStyleBackColor = true;
            this.AutoProxyRB.Click += new System.EventHandler(this.AutoProxyRB_Click);
            // 
            // ProxyPasswordLB
            // 
            resources.ApplyResources(this.ProxyPasswordLB, "ProxyPasswordLB");
            this.ProxyPasswordLB.Name = "ProxyPasswordLB";
            // 
            // NoUseProxyRB
            // 
            resources.ApplyResources(this.NoUseProxyRB, "NoUseProxyRB");
            this.NoUseProxyRB.Name = "NoUseProxyRB";
            this.NoUseProxyRB.UseVisualStyleBackColor = true;
            this.NoUseProxyRB.Click += new System.EventHandler(this.NoUseProxyRB_Click);
            // 
            // ProxyUserLB
            // 
            resources.ApplyResources(this.ProxyUserLB, "ProxyUserLB");
            this.ProxyUserLB.Name = "ProxyUserLB";
            // 
            // ProxyPortLB
            // 
            resources.ApplyResources(this.ProxyPortLB, "ProxyPortLB");
            this.ProxyPortLB.Name = "ProxyPortLB";
            // 
            // ProxyAddressLB
            // 
            resources.ApplyResources(this.ProxyAddressLB, "ProxyAddressLB");
            this.ProxyAddressLB.Name = "ProxyAddressLB";
            // 
            // ProxyTypeLB
            // 
            resources.ApplyResources(this.ProxyTypeLB, "ProxyTypeLB");
            this.ProxyTypeLB.Name = "ProxyTypeLB";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ServerSetTabPage
            // 
            resources.ApplyResources(this.ServerSetTabPage, "ServerSetTabPage");
            this.ServerSetTabPage.Controls.Add(this.RestoreDefaultButton);
            this.ServerSetTabPage.Controls.Add(this.checkBox1);
            this.ServerSetTabPage.Controls.Add(this.UseCertificationCB);
            this.ServerSetTabPage.Controls.Add(this.CertificationAddressTB);
            this.ServerSetTabPage.Controls.Add(this.EvritraServerAddressTB);
            this.ServerSetTabPage.Controls.Add(this.CertificationAddressLB);
            this.ServerSetTabPage.Controls.Add(this.label7);
            this.ServerSetTabPage.Name = "ServerSetTabPage";
            this.ServerSetTabPage.UseVisualStyleBackColor = true;
            // 
            // RestoreDefaultButton
            // 
            resources.ApplyResources(this.RestoreDefaultButton, "RestoreDefaultButton");
            this.RestoreDefaultButton.Name = "RestoreDefaultButton";
            this.RestoreDefaultButton.UseVisualStyleBackColor = true;
            this.RestoreDefaultButton.Click += new System.EventHandler(this.RestoreDefaultButton_Click);
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.Click += new System.EventHandler(this.UseCertificationCB_Click);
            // 
            // UseCertificationCB
            // 
            resources.ApplyResources(this.UseCertificationCB, "UseCertificationCB");
            this.UseCertificationCB.Name = "UseCertificationCB";
            this.UseCertificationCB.UseVisualStyleBackColor = true;
            this.UseCertificationCB.Click += new System.EventHandler(this.UseCertificationCB_Click);
            // 
            // CertificationAddressTB
            // 
            resources.ApplyResources(this.CertificationAddressTB, "CertificationAddressTB");
            this.CertificationAddressTB.Name = "CertificationAddressTB";
            this.CertificationAddressTB.Leave += new System.EventHandler(this.CertificationAddressTB_Leave);
            // 
            // EvritraServerAddressTB
            // 
            resources.ApplyResources(this.EvritraServerAddressTB, "EvritraServerAddressTB");
            this.EvritraServerAddressTB.Name = "EvritraServerAddressTB";
            this.EvritraServerAddressTB.Leave += new System.EventHandler(this.EvritraServerAddressTB_Leave);
            // 
            // CertificationAddressLB
            // 
            resources.ApplyResources(this.CertificationAddressLB, "CertificationAddressLB");
            this.CertificationAddressLB.Name = "CertificationAddressLB";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // OKButton
            // 
            resources.ApplyResources(this.OKButton, "OKButton");
            this.OKButton.Name = "OKButton";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // CancleButton
            // 
            resources.ApplyResources(this.CancleButton, "CancleButton");
            this.CancleButton.Name = "CancleButton";
            this.CancleButton.UseVisualStyleBackColor = true;
            this.CancleButton.Click += new System.EventHandler(this.CancleButton_Click);
            // 
            // EvritraAdvancedSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CancleButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EvritraAdvancedSettings";
            this.Load += new System.EventHandler(this.EvritraAdvancedSettings_Load);
            this.tabControl1.ResumeLayout(false);
            this.ProxySetTabPage.ResumeLayout(false);
            this.ProxySetTabPage.PerformLayout();
            this.ServerSetTabPage.ResumeLayout(false);
            this.ServerSetTabPage.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage ProxySetTabPage;
        private System.Windows.Forms.TabPage ServerSetTabPage;
        private System.Windows.Forms.CheckBox ProxyCheckPasswordCB;
        private System.Windows.Forms.TextBox ProxyPasswordTB;
        private System.Windows.Forms.TextBox ProxyPortTB;
        private System.Windows.Forms.TextBox ProxyUserTB;
        private System.Windows.Forms.TextBox ProxyAddressTB;
        private System.Windows.Forms.ComboBox ProxyTypeCB;
        private System.Windows.Forms.RadioButton ManualProxyRB;
        private System.Windows.Forms.RadioButton AutoProxyRB;
        private System.Windows.Forms.Label ProxyPasswordLB;
        private System.Windows.Forms.RadioButton NoUseProxyRB;
        private System.Windows.Forms.Label ProxyUserLB;
        private System.Windows.Forms.Label ProxyPortLB;
        private System.Windows.Forms.Label ProxyAddressLB;
        private System.Windows.Forms.Label ProxyTypeLB;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox UseCertificationCB;
        private System.Windows.Forms.TextBox CertificationAddressTB;
        private System.Windows.Forms.TextBox EvritraServerAddressTB;
        private System.Windows.Forms.Label CertificationAddressLB;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button CancleButton;
        private System.Windows.Forms.Button RestoreDefaultButton;
        private System.Windows.Forms.CheckBox checkBox1;
    }
}
