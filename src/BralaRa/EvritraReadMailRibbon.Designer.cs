namespace BralaRa
{
    partial class EvritraReadMailRibbon
    {
        internal Microsoft.Office.Tools.Ribbon.RibbonTab tab1;

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.tab1 = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.SaveToSkyDrive = this.Factory.CreateRibbonButton();
            this.UserSetButton = this.Factory.CreateRibbonButton();
            this.AwaitButton = this.Factory.CreateRibbonButton();
            this.tab1.SuspendLayout();
            this.group1.SuspendLayout();
            // 
            // tab1
            // 
            this.tab1.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tab1.ControlId.OfficeId = "TabReadMessage";
            this.tab1.Groups.Add(this.group1);
            this.tab1.Label = "TabReadMessage";
            this.tab1.Name = "tab1";
            // 
            // group1
            // 
            this.group1.Items.Add(this.SaveToSkyDrive);
            this.group1.Items.Add(this.UserSetButton);
            this.group1.Items.Add(this.AwaitButton);
            this.group1.Label = "Evritra";
            this.group1.Name = "group1";
            // 
            // SaveToSkyDrive
            // 
            this.SaveToSkyDrive.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.SaveToSkyDrive.Label = "Save Attachments to Drive";
            this.SaveToSkyDrive.Name = "SaveToSkyDrive";
            this.SaveToSkyDrive.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SaveToSkyDrive_Click);
            // 
            // UserSetButton
            // 
            this.UserSetButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.UserSetButton.Label = "Settings";
            this.UserSetButton.Name = "UserSetButton";
            this.UserSetButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.UserSetButton_Click);
            // 
            // AwaitButton
            // 
            this.AwaitButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.AwaitButton.Label = "Uploading";
            this.AwaitButton.Name = "AwaitButton";
            this.AwaitButton.ShowImage = true;
            this.AwaitButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.AwaitButton_Click);
            // 
            // EvritraReadMailRibbon
            // 
            this.Name = "EvritraReadMailRibbon";
            this.RibbonType = "Microsoft.Outlook.Mail.Read";
            this.Tabs.Add(this.tab1);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.EvritraReadMailRibbon_Load);
            this.Close += new System.EventHandler(this.EvritraReadMailRibbon_Close);
            this.tab1.ResumeLayout(false);
            this.group1.ResumeLayout(false);

        }

        #endregion
    }

    partial class ThisRibbonCollection
    {
        internal EvritraReadMailRibbon EvritraReadMailRibbon
        {
            get { return this.GetRibbon<EvritraReadMailRibbon>(); }
        }
    }
}
