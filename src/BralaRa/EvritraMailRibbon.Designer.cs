namespace BralaRa
{
    partial class EvritraMailRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tab1;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        private Microsoft.Office.Tools.Ribbon.RibbonButton NetButton;
        private Microsoft.Office.Tools.Ribbon.RibbonButton SaveToSkyDrive;
        private Microsoft.Office.Tools.Ribbon.RibbonButton UserSetButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton AwaitButton;

        public EvritraMailRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {

            System.Threading.Thread.CurrentThread.CurrentUICulture = CommonHelper.Language.LanguageManager.GetCultureInfo();
            
            InitializeComponent();
        }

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

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.tab1 = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.NetButton = this.Factory.CreateRibbonButton();
            this.SaveToSkyDrive = this.Factory.CreateRibbonButton();
            this.UserSetButton = this.Factory.CreateRibbonButton();
            this.AwaitButton = this.Factory.CreateRibbonButton();
            this.tab1.SuspendLayout();
            this.group1.SuspendLayout();
            // 
            // tab1
            // 
            this.tab1.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tab1.ControlId.OfficeId = "TabNewMailMessage";
            this.tab1.Groups.Add(this.group1);
            this.tab1.Label = "TabNewMailMessage";
            this.tab1.Name = "tab1";
            // 
            // group1
            // 
            this.group1.Items.Add(this.NetButton);
            this.group1.Items.Add(this.SaveToSkyDrive);
            this.group1.Items.Add(this.UserSetButton);
            this.group1.Items.Add(this.AwaitButton);
            this.group1.Label = "Evritra";
            this.group1.Name = "group1";
            // 
            // NetButton
            // 
            this.NetButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.NetButton.Label = "Insert from Drive";
            this.NetButton.Name = "NetButton";
            this.NetButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.NetButton_Click);
            // 
            // SaveToSkyDrive
            // 
            this.SaveToSkyDrive.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.SaveToSkyDrive.Label = "Upload Local Files";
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
            // EvritraMailRibbon
            // 
            this.Name = "EvritraMailRibbon";
            this.RibbonType = "Microsoft.Outlook.Mail.Compose";
            this.Tabs.Add(this.tab1);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.EvritraMailRibbon_Load);
            this.Close += new System.EventHandler(this.EvritraMailRibbon_Close);
            this.tab1.ResumeLayout(false);
            this.group1.ResumeLayout(false);

        }

        #endregion
    }

    partial class ThisRibbonCollection
    {
        internal EvritraMailRibbon EvritraMailRibbon
        {
            get { return this.GetRibbon<EvritraMailRibbon>(); }
        }
    }
}
