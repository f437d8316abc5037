/*
 * Shows a borderless new-version notice at the bottom-right of the primary screen and, on request,
 * launches an updater. Any thread can pass version data to InitUpdataTipFormAndShow, which uses
 * Invoke to run InitUpdataTipFormAndShowP on the form's thread. That method fills the labels,
 * makes the form visible and topmost, and starts HideTimer. Pointer and activation handlers stop
 * or restart the timer, and its Tick hides the form without closing it, so one instance is reused
 * across showings. The Update button uses the stored versionJson, closes each listed add-in form,
 * then starts a copy of the updater, and the button images follow the current language in every
 * mouse state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using BralaRa.NetControls.Contols;
using BralaRa.JsonModel;
using BralaRa.Properties;
namespace BralaRa.Forms
{
    /// <summary>
    /// Borderless corner notice for a new version. It hides itself on a timer unless the pointer or
    /// focus stops the timer.
    /// </summary>
    public class UpdataTipForm : BaseForm
    {
        /// <summary>
        /// Design size. Scale rates are the actual size divided by these, which is 1 when the form
        /// keeps its design size.
        /// </summary>
        private const int FormWidth = 308;
        private const int FormHeight = 190;

        /// <summary>
        /// Backing field for Logger. It stays null until the property is first read.
        /// </summary>
        private CommonHelper.Def.ILogger logger;
        /// <summary>
        /// Creates the logger on first read and then reuses it. Its name is the runtime type's full
        /// name, so a subclass logs under its own name.
        /// </summary>
        public CommonHelper.Def.ILogger Logger
        {
            get { 
                if (logger == null)
                {
                    // The logger is placed in the GUI layer, matching the other handlers' Debugs
                    // calls.
                    logger = CommonHelper.LoggerManager.Instance.Create(CommonHelper.Enum.LayerEnum.GUI, this.GetType().ToString());
                }
                
                return logger;
            }
        }
        //数据
        private VersionJson versionJson;
        /// <summary>
        /// As a static initializer, this text is looked up once when the type is first used. It
        /// keeps the language in effect at that time, even if the language changes later.
        /// </summary>
        private static String VersionTip = CommonHelper.Language.LanguageManager.GetString(CommonHelper.Language.LD_STRING_TABLE.LS_VERSION_TIP_TEXT);
        /// <summary>
        /// Both rates start at 1 and are replaced in the constructor once the real size is known.
        /// UpdataTipForm_Load reads them when placing the form.
        /// </summary>
        private double DPIXRate=1;
        private double DPIYRate=1;

        /// <summary>
        /// Owns HideTimer, because the timer is created with this container. Dispose releases it
        /// through this field.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label VersionInfoLB;
        private System.Windows.Forms.Label VersionLB;
        private System.Windows.Forms.Timer HideTimer;
        private System.Windows.Forms.Label label1;
        private ButtonEx UpdataButton;
        private ButtonEx CloseButton;

        /// <summary>
        /// Sets the UI culture, builds the controls, publishes the size values, and picks the
        /// Update button image for the current language.
        /// </summary>
        public UpdataTipForm()
        {
            // Set before InitializeComponent so ApplyResources loads texts and layout for the
            // chosen language.
            System.Threading.Thread.CurrentThread.CurrentUICulture = CommonHelper.Language.LanguageManager.GetCultureInfo();
            InitializeComponent();
            // Writes shared static values in CommonConfigure, so other code reading them
            // afterwards sees this form's size.
            CommonConfigure.DPIXBase = UpdataTipForm.FormWidth;
            CommonConfigure.DPIYBase = UpdataTipForm.FormHeight;
            CommonConfigure.DPIX = Size.Width;
            CommonConfigure.DPIY = Size.Height;
            // The rates depend on Size after InitializeComponent, so computing them earlier would
            // use the wrong size.
            DPIXRate = CommonConfigure.DPIX/CommonConfigure.DPIXBase;
            DPIYRate = CommonConfigure.DPIY / CommonConfigure.DPIYBase;

            // This three-way language choice is repeated in the Update button mouse handlers. Keep
            // the image sets in step.
            if (CommonHelper.Language.LanguageManager.GetLanguage() == CommonHelper.Language.LD_LANG.LS_LANG_ZHCN)
            {
                // InitializeComponent already set this simplified-Chinese image. The branches
                // below are what give the other two languages their own artwork.
                this.UpdataButton.BackgroundImage = ((Image)(Resources.BtnBg223_23_Normal));
            }
            else if (CommonHelper.Language.LanguageManager.GetLanguage() == CommonHelper.Language.LD_LANG.LS_LANG_ZHTW)
            {
                this.UpdataButton.BackgroundImage = ((Image)(Resources.BtnBg223_23_Normal_t));
            }
            else
            {
                this.UpdataButton.BackgroundImage = ((Image)(Resources.BtnBg223_23_Normal_e));
            }
        }
        /// <summary>
        /// Runs once, before the form first appears. Each handler here wraps its work in try/catch
        /// and only logs failures, so errors never reach the caller.
        /// </summary>
        private void UpdataTipForm_Load(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("UpdataTipForm_Load Begin...");
                // Places the scaled form at the bottom-right of the primary screen's working area,
                // which excludes the taskbar.
                Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - CommonConfigure.GetToDPIX(Size.Width, DPIXRate), 
                Screen.PrimaryScreen.WorkingArea.Bottom - CommonConfigure.GetToDPIY(Size.Height, DPIYRate));
                // Details are appended line by line when shown, so they start empty.
                VersionInfoLB.Text = "";
                Logger.Debugs("UpdataTipForm_Load End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("UpdataTipForm_Load Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Unlike the timer and the Update button, which only hide the form, this calls Close.
        /// </summary>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("CloseButton_Click Begin...");
                Close();
                Logger.Debugs("CloseButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("CloseButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// With version data, it closes the listed forms and starts the updater. In every case that
        /// does not throw, it hides this form afterwards.
        /// </summary>
        private void UpdataButton_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("UpdataButton_Click Begin...");
                // Without version data, the button only hides the notice.
                if (versionJson != null)
                {
                    Logger.Debugs("versionJson != null...");

                    // Created before the copy, but only started after the other forms are closed.
                    System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
                    // Combine adds a separator only where ApplicationBase lacks one, so a network
                    // share's leading double separator stays.
                    string strAddinPath = System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "OutlookUpdata.exe");
                    // Destination of the copy, in the same application folder as the source.
                    string tempfileName = System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "OutlookUpdate.exe");

                    Logger.Debugs("copy tempfileName...");
                    // The updater is started from the copy, so the file it was copied from is not
                    // the running image. When the copy fails, it is started from its own file.
                    try
                    {
                        // File.Copy without overwrite throws if the target exists, so an old copy
                        // is deleted first.
                        if (System.IO.File.Exists(tempfileName))
                        {
                            System.IO.File.Delete(tempfileName);
                        }
                        Logger.Debugs("try copy tempfileName...");
                        System.IO.File.Copy(strAddinPath,tempfileName);
                    }
                    catch (Exception)
                    {
                        Logger.Debugs("try copy Exception...");
                        // Falls back to the source path, so the updater still starts when the copy
                        // or delete fails.
                        tempfileName = strAddinPath;
                    }
                    // Walks backward and closes each form in its own try, so one failure does not
                    // stop the rest.
                    for (int k = ThisAddIn.AllForm.Count-1; k >=0; k--)
                    {
                        // Walking backward keeps the remaining indexes valid if closing a form
                        // removes it from AllForm. Null entries are skipped.
                        try
                        {
                            if (ThisAddIn.AllForm[k] != null)
                            {
                                ThisAddIn.AllForm[k].Close();
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Debugs("Update outlook EXXXXXXX....");
                            Logger.Debugs(ex);
                        }                        
                    }
                    // If the copy is missing, Start throws into the outer catch, and the hide
                    // steps below are then skipped.
                    myProcess.StartInfo = new System.Diagnostics.ProcessStartInfo(tempfileName);
                    // Start runs after the loop, so the forms are asked to close before the
                    // updater begins.
                    myProcess.Start();
                    // Dispose frees only this Process object. The started updater keeps running.
                    myProcess.Dispose();
                }

                // Hidden rather than closed, so the form stays usable for the next
                // InitUpdataTipFormAndShow.
                HideTimer.Enabled = false;
                HideTimer.Stop();
                this.Visible = false;
                // Opacity is set to 0 as well as hiding the form. InitUpdataTipFormAndShowP sets
                // it back to 1.
                Opacity = 0;
                Logger.Debugs("UpdataButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("UpdataButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }
        /// <summary>
        /// Callable from any thread. Invoke runs the work on the form's thread and waits for it. It
        /// throws without a window handle, and that exception is only logged.
        /// </summary>
        public void InitUpdataTipFormAndShow(VersionJson versionjson)
        {
            try
            {
                Logger.Debugs("InitUpdataTipForm Begin...");
                // Stored before Invoke, so UpdataButton_Click can use the data even if showing the
                // notice fails.
                this.versionJson = versionjson;
                InitUpdataTipFormAndShowDelegate initUpdataTipFormAndShowHandler = new InitUpdataTipFormAndShowDelegate(InitUpdataTipFormAndShowP);
                // The one-element array matches the delegate's single VersionJson parameter.
                // Invoke blocks the calling thread until InitUpdataTipFormAndShowP returns.
                this.Invoke(initUpdataTipFormAndShowHandler, new Object[] { versionjson });
                Logger.Debugs("InitUpdataTipForm End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("InitUpdataTipForm Ex...");
                Logger.Debugs(ex);
            }
        }
        /// <summary>
        /// Signature used to send InitUpdataTipFormAndShowP through Invoke.
        /// </summary>
        private delegate void InitUpdataTipFormAndShowDelegate(VersionJson versionjson);
        /// <summary>
        /// Must run on the form's thread because it touches controls. Other threads should go
        /// through InitUpdataTipFormAndShow.
        /// </summary>
        public void InitUpdataTipFormAndShowP(VersionJson versionjson)
        {
            try
            {
                Logger.Debugs("InitUpdataTipFormAndShowP Begin...");
                // A null versionjson or VersionInfoList throws here and is only logged. Detail
                // lines are appended after the ones of an earlier showing are cleared.
                VersionLB.Text = VersionTip + versionjson.VersionNum;
                VersionInfoLB.Text = "";
                foreach (UpdataInfoC updatainfoc in versionjson.VersionInfoList)
                {
                    // Each entry ends with CRLF. For example, entries "A" and "B" give
                    // "A\r\nB\r\n", which leaves a trailing empty line.
                    VersionInfoLB.Text += updatainfoc.UpdataInfo + "\r\n";
                }
                // Undoes the hidden state that the Update button and timer paths leave: Opacity 0
                // and not visible.
                Opacity = 1;
                this.Visible = true;
                TopLevel = true;
                // TopMost keeps the notice above normal windows without it needing focus.
                // UpdataTipForm_Deactivate sets it again.
                TopMost = true;
                // Focus can raise Activated, which stops the timer. The Stop and Start below then
                // restart it.
                this.Focus();
                // Stop before Start restarts the full interval instead of keeping time already
                // elapsed.
                HideTimer.Stop();
                HideTimer.Start();
                Logger.Debugs("InitUpdataTipFormAndShowP End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("InitUpdataTipFormAndShowP Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Fires when the form loses activation, for example when another window is clicked.
        /// </summary>
        private void UpdataTipForm_Deactivate(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("UpdataTipForm_Deactivate Begin...");
                // Reasserts TopMost each time focus leaves, to keep the notice above other
                // windows.
                TopMost = true;
                Logger.Debugs("UpdataTipForm_Deactivate End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("UpdataTipForm_Deactivate Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Runs after the 5000 ms interval. Details are cleared here so the next showing does not
        /// stack old lines.
        /// </summary>
        private void HideTimer_Tick(object sender, EventArgs e)
        {
            // Hides the form without disposing it, so InitUpdataTipFormAndShowP can show it again
            // later.
            try
            {
                Logger.Debugs("HideTimer_Tick Begin...");
                this.Visible = false;
                Opacity = 0;
                VersionInfoLB.Text = "";
                // A WinForms Timer keeps firing every Interval until it is stopped. Stopping here
                // makes each countdown fire once.
                HideTimer.Stop();
                Logger.Debugs("HideTimer_Tick End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("HideTimer_Tick Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Activation halts auto-hide. Only leaving the form with the pointer or showing it again
        /// restarts the timer.
        /// </summary>
        private void UpdataTipForm_Activated(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("UpdataTipForm_Activated Begin...");
                // Without this, the notice could vanish while the user is reading or clicking it.
                HideTimer.Stop();
                Logger.Debugs("UpdataTipForm_Activated End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("UpdataTipForm_Activated Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Stops the countdown while the pointer is over the form and focuses the form. The timer
        /// stays stopped until MouseLeave restarts it.
        /// </summary>
        private void UpdataTipForm_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("UpdataTipForm_MouseEnter Begin...");
                // Stopping here covers entry before MouseHover fires, since hover needs the
                // pointer to rest first.
                HideTimer.Stop();
                this.Focus();
                Logger.Debugs("UpdataTipForm_MouseEnter End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("UpdataTipForm_MouseEnter Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Restarts a full 5-second countdown after the pointer leaves.
        /// </summary>
        private void UpdataTipForm_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("UpdataTipForm_MouseLeave Begin...");
                // In WinForms, moving the pointer from the form onto a child control such as a
                // button also raises the form's MouseLeave. So this restart also happens then.
                HideTimer.Stop();
                HideTimer.Start();
                Logger.Debugs("UpdataTipForm_MouseLeave End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("UpdataTipForm_MouseLeave Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Stops the timer again once the pointer rests, in case it was restarted after MouseEnter.
        /// </summary>
        private void UpdataTipForm_MouseHover(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("UpdataTipForm_MouseHover Begin...");
                HideTimer.Stop();
                Logger.Debugs("UpdataTipForm_MouseHover End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("UpdataTipForm_MouseHover Ex...");
                Logger.Debugs(ex);
            }
        }


        /// <summary>
        /// The sender must be a Button. Otherwise `as` yields null and the call throws.
        /// </summary>
        private void CloseButton_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as Button).BackColor = System.Drawing.Color.Transparent;
            (sender as Button).BackgroundImage = ((System.Drawing.Image)(Properties.Resources.SettingClose_Press));
        }

        /// <summary>
        /// Shows the hover image. BackColor is kept Transparent so the image's edges blend with the
        /// form background.
        /// </summary>
        private void CloseButton_MouseEnter(object sender, EventArgs e)
        {
            (sender as Button).BackColor = System.Drawing.Color.Transparent;
            (sender as Button).BackgroundImage = ((System.Drawing.Image)(Properties.Resources.SettingClose_Hover));
        }

        /// <summary>
        /// Returns to the normal image when the pointer leaves.
        /// </summary>
        private void CloseButton_MouseLeave(object sender, EventArgs e)
        {
            (sender as Button).BackColor = System.Drawing.Color.Transparent;
            (sender as Button).BackgroundImage = ((System.Drawing.Image)(Properties.Resources.SettingClose_Normal));
        }

        /// <summary>
        /// Returns to the normal image on release even while the pointer is still over the button.
        /// The hover image comes back only on the next MouseEnter.
        /// </summary>
        private void CloseButton_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as Button).BackColor = System.Drawing.Color.Transparent;
            (sender as Button).BackgroundImage = ((System.Drawing.Image)(Properties.Resources.SettingClose_Normal));
        }

        /// <summary>
        /// Chooses the pressed image with the same three-way language test the constructor uses.
        /// Any language other than the two Chinese variants gets the _e image.
        /// </summary>
        private void UpdataButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (CommonHelper.Language.LanguageManager.GetLanguage() == CommonHelper.Language.LD_LANG.LS_LANG_ZHCN)
            {
                (sender as Button).BackgroundImage = ((System.Drawing.Image)(Properties.Resources.BtnBg223_23_Press));
            }
            else if (CommonHelper.Language.LanguageManager.GetLanguage() == CommonHelper.Language.LD_LANG.LS_LANG_ZHTW)
            {
                (sender as Button).BackgroundImage = ((System.Drawing.Image)(Properties.Resources.BtnBg223_23_Press_t));
            }
            else
            {
                (sender as Button).BackgroundImage = ((System.Drawing.Image)(Properties.Resources.BtnBg223_23_Press_e));
            }
            
        }

        /// <summary>
        /// Hover image for the current language. The language is read again on each event, so a
        /// change takes effect at the next mouse move.
        /// </summary>
        private void UpdataButton_MouseEnter(object sender, EventArgs e)
        {
            if (CommonHelper.Language.LanguageManager.GetLanguage() == CommonHelper.Language.LD_LANG.LS_LANG_ZHCN)
            {
                (sender as Button).BackgroundImage = ((System.Drawing.Image)(Properties.Resources.BtnBg223_23_Hover));
            }
            else if (CommonHelper.Language.LanguageManager.GetLanguage() == CommonHelper.Language.LD_LANG.LS_LANG_ZHTW)
            {
                (sender as Button).BackgroundImage = ((System.Drawing.Image)(Properties.Resources.BtnBg223_23_Hover_t));
            }
            else
            {
                (sender as Button).BackgroundImage = ((System.Drawing.Image)(Properties.Resources.BtnBg223_23_Hover_e));
            }
        }

        /// <summary>
        /// Restores the normal image for the current language, the same one the constructor sets.
        /// </summary>
        private void UpdataButton_MouseLeave(object sender, EventArgs e)
        {
            if (CommonHelper.Language.LanguageManager.GetLanguage() == CommonHelper.Language.LD_LANG.LS_LANG_ZHCN)
            {
                (sender as Button).BackgroundImage = ((System.Drawing.Image)(Properties.Resources.BtnBg223_23_Normal));
            }
            else if (CommonHelper.Language.LanguageManager.GetLanguage() == CommonHelper.Language.LD_LANG.LS_LANG_ZHTW)
            {
                (sender as Button).BackgroundImage = ((System.Drawing.Image)(Properties.Resources.BtnBg223_23_Normal_t));
            }
            else
            {
                (sender as Button).BackgroundImage = ((System.Drawing.Image)(Properties.Resources.BtnBg223_23_Normal_e));
            }
        }

        /// <summary>
        /// Restores the normal image on release, in the same way as the Close button.
        /// </summary>
        private void UpdataButton_MouseUp(object sender, MouseEventArgs e)
        {
            if (CommonHelper.Language.LanguageManager.GetLanguage() == CommonHelper.Language.LD_LANG.LS_LANG_ZHCN)
            {
                (sender as Button).BackgroundImage = ((System.Drawing.Image)(Properties.Resources.BtnBg223_23_Normal));
            }
            else if (CommonHelper.Language.LanguageManager.GetLanguage() == CommonHelper.Language.LD_LANG.LS_LANG_ZHTW)
            {
                (sender as Button).BackgroundImage = ((System.Drawing.Image)(Properties.Resources.BtnBg223_23_Normal_t));
            }
            else
            {
                (sender as Button).BackgroundImage = ((System.Drawing.Image)(Properties.Resources.BtnBg223_23_Normal_e));
            }
        }

        private void VersionInfoLB_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disposes the container and with it HideTimer, so no Tick reaches a disposed form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Always called, so the base form releases its own resources even when components is
            // null.
            base.Dispose(disposing);
        }

        /// <summary>
        /// HideTimer is enabled here, so its countdown starts when the form is created.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdataTipForm));
            this.VersionInfoLB = new System.Windows.Forms.Label();
            this.VersionLB = new System.Windows.Forms.Label();
            this.UpdataButton = new BralaRa.NetControls.Contols.ButtonEx();
            this.HideTimer = new System.Windows.Forms.Timer(this.components);
            this.CloseButton = new BralaRa.NetControls.Contols.ButtonEx();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // VersionInfoLB
            // 
            resources.ApplyResources(this.VersionInfoLB, "VersionInfoLB");
            this.VersionInfoLB.BackColor = System.Drawing.Color.Transparent;
            this.VersionInfoLB.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
            this.VersionInfoLB.Name = "VersionInfoLB";
            this.VersionInfoLB.Click += new System.EventHandler(this.VersionInfoLB_Click);
            // 
            // VersionLB
            // 
            resources.ApplyResources(this.VersionLB, "VersionLB");
            this.VersionLB.BackColor = System.Drawing.Color.Transparent;
            this.VersionLB.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(187)))), ((int)(((byte)(234)))));
            this.VersionLB.Name = "VersionLB";
            // 
            // UpdataButton
            // 
            resources.ApplyResources(this.UpdataButton, "UpdataButton");
            this.UpdataButton.BackColor = System.Drawing.Color.Transparent;
            this.UpdataButton.BackgroundImage = ((System.Drawing.Image)(Properties.Resources.BtnBg223_23_Normal));
            this.UpdataButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.UpdataButton.FlatAppearance.BorderSize = 0;
            this.UpdataButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(136)))), ((int)(((byte)(212)))));
            this.UpdataButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(163)))), ((int)(((byte)(226)))));
            this.UpdataButton.ForeColor = System.Drawing.Color.White;
            this.UpdataButton.Name = "UpdataButton";
            this.UpdataButton.TabStop = false;
            this.UpdataButton.UseVisualStyleBackColor = false;
            this.UpdataButton.Click += new System.EventHandler(this.UpdataButton_Click);
            this.UpdataButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UpdataButton_MouseDown);
            this.UpdataButton.MouseEnter += new System.EventHandler(this.UpdataButton_MouseEnter);
            this.UpdataButton.MouseLeave += new System.EventHandler(this.UpdataButton_MouseLeave);
            this.UpdataButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UpdataButton_MouseUp);
            // 
            // HideTimer
            // 
            this.HideTimer.Enabled = true;
            this.HideTimer.Interval = 5000;
            this.HideTimer.Tick += new System.EventHandler(this.HideTimer_Tick);
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.CloseButton.BackgroundImage = ((System.Drawing.Image)(Properties.Resources.SettingClose_Normal));
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.CloseButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.TabStop = false;
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            this.CloseButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CloseButton_MouseDown);
            this.CloseButton.MouseEnter += new System.EventHandler(this.CloseButton_MouseEnter);
            this.CloseButton.MouseLeave += new System.EventHandler(this.CloseButton_MouseLeave);
            this.CloseButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CloseButton_MouseUp);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Name = "label1";
            // 
            // UpdataTipForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.BackgroundImage = ((System.Drawing.Image)(Properties.Resources.EvritraUpdata));
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.UpdataButton);
            this.Controls.Add(this.VersionInfoLB);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.VersionLB);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdataTipForm";
            this.ShowInTaskbar = false;
            this.Activated += new System.EventHandler(this.UpdataTipForm_Activated);
            this.Deactivate += new System.EventHandler(this.UpdataTipForm_Deactivate);
            this.Load += new System.EventHandler(this.UpdataTipForm_Load);
            this.MouseEnter += new System.EventHandler(this.UpdataTipForm_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.UpdataTipForm_MouseLeave);
            this.MouseHover += new System.EventHandler(this.UpdataTipForm_MouseHover);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
