namespace BralaRa
{
    partial class EvritraExplorerRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public EvritraExplorerRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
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
            this.UserSetButton = this.Factory.CreateRibbonButton();
            this.LoginWebButton = this.Factory.CreateRibbonButton();
            this.AwaitButton = this.Factory.CreateRibbonButton();
            this.tab1.SuspendLayout();
            this.group1.SuspendLayout();
            // 
            // tab1
            // 
            this.tab1.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tab1.ControlId.OfficeId = "TabMail";
            this.tab1.Groups.Add(this.group1);
            this.tab1.Label = "TabMail";
            this.tab1.Name = "tab1";
            // 
            // group1
            // 
            this.group1.Items.Add(this.UserSetButton);
            this.group1.Items.Add(this.LoginWebButton);
            this.group1.Items.Add(this.AwaitButton);
            this.group1.Label = "Evritra";
            this.group1.Name = "group1";
            // 
            // UserSetButton
            // 
            this.UserSetButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.UserSetButton.Label = "Settings";
            this.UserSetButton.Name = "UserSetButton";
            this.UserSetButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.UserSetButton_Click);
            // 
            // LoginWebButton
            // 
            this.LoginWebButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.LoginWebButton.Label = "Web Login";
            this.LoginWebButton.Name = "LoginWebButton";
            this.LoginWebButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.LoginWebButton_Click);
            // 
            // AwaitButton
            // 
            this.AwaitButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.AwaitButton.Label = "Upload List";
            this.AwaitButton.Name = "AwaitButton";
            this.AwaitButton.ShowImage = true;
            this.AwaitButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.AwaitButton_Click);
            // 
            // EvritraExplorerRibbon
            // 
            this.Name = "EvritraExplorerRibbon";
            this.RibbonType = "Microsoft.Outlook.Explorer";
            this.Tabs.Add(this.tab1);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.EvritraExplorerRibbon_Load);
            this.tab1.ResumeLayout(false);
            this.group1.ResumeLayout(false);

        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tab1;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton UserSetButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton LoginWebButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton AwaitButton;
    }

    partial class ThisRibbonCollection
    {
        internal EvritraExplorerRibbon EvritraExplorerRibbon
        {
            get { return this.GetRibbon<EvritraExplorerRibbon>(); }
        }
    }
}
