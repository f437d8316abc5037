using System;
using System.Drawing;
using System.IO;
using CommonHelper;
using CommonHelper.Def;
using CommonHelper.Enum;
using Microsoft.Office.Tools.Ribbon;

namespace BralaRa
{
    /// <summary>
    /// The explorer window's ribbon: settings, web login and the upload list of the mails being
    /// sent, whose button shows the upload progress.
    /// </summary>
    public partial class EvritraExplorerRibbon
    {
        private ILogger logger;

        private bool isAnimation;

        /// <summary>
        /// The last frame shown. The animation does not go back below it until StopStoryboard.
        /// </summary>
        private int progressvalue;

        public ILogger Logger
        {
            get
            {
                if (logger == null)
                {
                    logger = LoggerManager.Instance.Create(LayerEnum.AddIn, GetType().ToString());
                }
                return logger;
            }
        }

        private void EvritraExplorerRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            try
            {
                Logger.Debugs("EvritraExplorerRibbon_Load Begin...");
                // As on the mail ribbons, the upload button shows only while uploads run.
                AwaitButton.Visible = false;
                Logger.Debugs("EvritraExplorerRibbon_Load End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("EvritraExplorerRibbon_Load Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Settings and web login stay usable when signed out, since both lead to a login. The
        /// upload list needs a signed-in user.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            try
            {
                Logger.Debugs("SetEnabled Begin...");
                AwaitButton.Enabled = enabled;
                Logger.Debugs("SetEnabled End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("SetEnabled Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Marks the settings button while a newer version of the add-in is on the server.
        /// </summary>
        public void TipUpdataEvritra(bool show)
        {
            try
            {
                Logger.Debugs("TipUpdataEvritra Begin...");
                UserSetButton.Label = show ? "Settings (new version)" : "Settings";
                Logger.Debugs("TipUpdataEvritra End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("TipUpdataEvritra Ex...");
                Logger.Debugs(ex);
            }
        }

        #region 动画

        public void StartStoryboard()
        {
            // A second start while running is ignored.
            if (isAnimation)
            {
                return;
            }
            AwaitButton.Visible = true;
            isAnimation = true;
            SetImageMap(0);
        }

        public void StopStoryboard()
        {
            progressvalue = 0;
            isAnimation = false;
            AwaitButton.Visible = false;
            SetImageMap(100);
        }

        /// <summary>
        /// value is the percent of all bytes uploaded, clamped to 0..100.
        /// </summary>
        public void UpdateProgressValue(int value)
        {
            progressvalue = Math.Max(progressvalue, Math.Max(0, Math.Min(100, value)));
            SetImageMap(progressvalue);
        }

        /// <summary>
        /// The frames are Assets\loading\0.png to 100.png, one per percent.
        /// </summary>
        private void SetImageMap(int percent)
        {
            string loadingpath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "loading");
            AwaitButton.Image = new Bitmap(Path.Combine(loadingpath, percent.ToString() + ".png"));
        }

        #endregion

        #region 按钮事件

        private void UserSetButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Logger.Debugs("UserSetButton_Click Begin...");
                Globals.ThisAddIn.UserSetButton_Click(sender, e);
                Logger.Debugs("UserSetButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("UserSetButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        private void LoginWebButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Logger.Debugs("LoginWebButton_Click Begin...");
                Globals.ThisAddIn.LoginWebButton_Click(sender, e);
                Logger.Debugs("LoginWebButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("LoginWebButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        private void AwaitButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Logger.Debugs("AwaitButton_Click Begin...");
                Globals.ThisAddIn.AwaitButton_Click(sender, e);
                Logger.Debugs("AwaitButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("AwaitButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        #endregion
    }
}
