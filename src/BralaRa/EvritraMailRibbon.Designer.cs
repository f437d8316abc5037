namespace BralaRa
{
    partial class EvritraMailRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
    }
}
