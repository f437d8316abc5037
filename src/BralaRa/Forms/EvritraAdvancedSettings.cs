/*
 * Lets the user edit proxy and server settings on a private copy of the shared
 * ThisAddIn.CurrentAdvancedSettingsModel. Load copies the shared model into advancedsettingmodel
 * and pushes its values into the controls. The click handlers then keep dependent fields enabled
 * or disabled through ProxyMethodChange, ProxyCheckPasswordChange and UseCertificationChange. On
 * OK the two Read...FromUI methods write the controls back into the copy, which is compared with
 * the shared model, copied onto it and saved through SQLiteHelper. Cancel closes without touching
 * the shared model or the database, and the static IsReLogin flag tells callers whether server or
 * certification settings changed.
 */
using System;
using System.Windows.Forms;
using System.Threading;

using CommonHelper.Language;
using CommonHelper.Def;
using DBHelper.Model;
using DBHelper;
using RalreRio;
using RalreRio.Win32.Const;
using RalreRio.Win32.Struct;
using RalreRio.Win32;
using CommonHelper;

namespace BralaRa.Forms
{
    public partial class EvritraAdvancedSettings : BaseForm
    {
        #region 字段
        /// <summary>
        /// Created on first use by the Logger property and stays null until then.
        /// </summary>
        private ILogger logger = null;
        private SQLiteHelper sqlHelper = null;

        /// <summary>
        /// Creates the logger lazily for the UI layer, tagged with the runtime type name, and
        /// reuses the same instance on later reads.
        /// </summary>
        public ILogger Logger
        {
            get
            {
                if (logger == null)
                {
                    logger = CommonHelper.LoggerManager.Instance.Create(CommonHelper.Enum.LayerEnum.UI, this.GetType().ToString());
                }

                return logger;
            }
        }

        /// <summary>
        /// Returns SQLiteHelper.Instance on every read, storing it in sqlHelper each time;
        /// OKButton_Click uses it to persist the model.
        /// </summary>
        public SQLiteHelper SqlHelper
        {
            get
            {
                sqlHelper = SQLiteHelper.Instance;

                return sqlHelper;
            }
        }

        /// <summary>
        /// Static so callers can read it after the dialog closes; Load resets it to false and OK
        /// sets it to true only when server address, UseCertification or CertificationAddress
        /// changed.
        /// </summary>
        public static bool IsReLogin = false;

        /// <summary>
        /// Working copy edited by this dialog; the shared model is overwritten from it only in
        /// OKButton_Click.
        /// </summary>
        private AdvancedSettingModel advancedsettingmodel = null;

        #endregion

        #region 构造函数
        public EvritraAdvancedSettings()
        {
            // Set before InitializeComponent because ApplyResources in the designer code reads the
            // current UI culture to pick the localized texts and layout.
            Thread.CurrentThread.CurrentUICulture = LanguageManager.GetCultureInfo();

            InitializeComponent();
        }
        #endregion

        #region 事件
        /// <summary>
        /// 初始化设置窗口
        /// </summary>
        private void EvritraAdvancedSettings_Load(object sender, EventArgs e)
        {
            // Any exception is caught and only logged, so a failure partway leaves the remaining
            // controls at their designer defaults.
            try
            {
                Logger.Debugs("EvritraAdvancedSettings_Load Begin...");

                IsReLogin = false;

                advancedsettingmodel = ThisAddIn.CurrentAdvancedSettingsModel;

                // Either way the dialog works on a new instance, so edits never reach the shared
                // model before OK; when a shared model exists, its values are copied in with
                // CopyTo.
                if (advancedsettingmodel == null)
                {
                    advancedsettingmodel = new AdvancedSettingModel();
                }
                else
                {
                    advancedsettingmodel = new AdvancedSettingModel();
                    ThisAddIn.CurrentAdvancedSettingsModel.CopyTo(advancedsettingmodel);
                }

                // Checks the radio button for the stored method and enables the manual-proxy
                // fields only for ManualProxy; an unrecognized value falls back to AutoProxy,
                // matching the designer's default check.
                switch (advancedsettingmodel.ProxyMethod)
                {
                    case AdvancedSettingModel.ProxyMethodType.NoUseProxy:
                        NoUseProxyRB.Checked = true;
                        ProxyMethodChange(false);
                        break;
                    case AdvancedSettingModel.ProxyMethodType.AutoProxy:
                        AutoProxyRB.Checked = true;
                        ProxyMethodChange(false);
                        break;
                    case AdvancedSettingModel.ProxyMethodType.ManualProxy:
                        ManualProxyRB.Checked = true;
                        ProxyMethodChange(true);
                        break;
                    default:
                        AutoProxyRB.Checked = true;
                        ProxyMethodChange(false);
                        break;
                }

                // Every value maps to index 0, the first item the designer loads from resources,
                // so the list must hold at least one entry for this assignment to succeed.
                switch (advancedsettingmodel.ProxyInternet)
                {
                    case AdvancedSettingModel.ProxyInternetType.HTTP:
                        ProxyTypeCB.SelectedIndex = 0;
                        break;
                    default:
                        ProxyTypeCB.SelectedIndex = 0;
                        break;
                }

                // Address and port are filled in even when their boxes are disabled, so switching
                // to manual later shows the stored values.
                ProxyAddressTB.Text = advancedsettingmodel.ProxyAddress;
                ProxyPortTB.Text = advancedsettingmodel.ProxyPort;

                // Runs after the method switch because ProxyCheckPasswordChange reads
                // ManualProxyRB.Checked; both branches call it, so user and password are enabled
                // only when manual proxy and the checkbox are both on.
                if (advancedsettingmodel.ProxyCheckPassword)
                {
                    ProxyCheckPasswordCB.Checked = true;
                    ProxyCheckPasswordChange();
                }
                else
                {
                    ProxyCheckPasswordCB.Checked = false;
                    ProxyCheckPasswordChange();
                }

                ProxyUserTB.Text = advancedsettingmodel.ProxyUser;
                ProxyPasswordTB.Text = advancedsettingmodel.ProxyPassword;

                EvritraServerAddressTB.Text = advancedsettingmodel.ServerAddress;

                // The certification address box is enabled only when the stored flag is set; its
                // text is filled in either way.
                if (advancedsettingmodel.UseCertification)
                {
                    UseCertificationCB.Checked = true;
                    UseCertificationChange(true);
                }
                else
                {
                    UseCertificationCB.Checked = false;
                    UseCertificationChange(false);
                }

                CertificationAddressTB.Text = advancedsettingmodel.CertificationAddress;

                Logger.Debugs("EvritraAdvancedSettings_Load End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("EvritraAdvancedSettings_Load Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 更改代理方式
        /// </summary>
        /// <param name="enabled">代理代理类型，代理地址，代理端口等是否可用</param>
        private void ProxyMethodChange(Boolean enabled)
        {
            try
            {
                Logger.Debugs("ProxyMethodChange Begin...");

                // Toggles only the type, address, port and check-password controls; user and
                // password are left to ProxyCheckPasswordChange, so callers run both in this
                // order.
                ProxyTypeCB.Enabled = enabled;
                ProxyTypeLB.Enabled = enabled;

                ProxyAddressTB.Enabled = enabled;
                ProxyAddressLB.Enabled = enabled;

                ProxyPortTB.Enabled = enabled;
                ProxyPortLB.Enabled = enabled;

                ProxyCheckPasswordCB.Enabled = enabled;

                Logger.Debugs("ProxyMethodChange End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ProxyMethodChange Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 是否使用验证时更改变化
        /// </summary>
        private void ProxyCheckPasswordChange()
        {
            try
            {
                Logger.Debugs("ProxyCheckPasswordChange Begin...");

                // Credentials are editable only under manual proxy with the checkbox ticked; in
                // every other state all four controls are disabled, whatever the checkbox shows.
                if (ManualProxyRB.Checked)
                {
                    if (ProxyCheckPasswordCB.Checked)
                    {
                        ProxyUserTB.Enabled = true;
                        ProxyUserLB.Enabled = true;

                        ProxyPasswordTB.Enabled = true;
                        ProxyPasswordLB.Enabled = true;
                    }
                    else
                    {
                        ProxyUserTB.Enabled = false;
                        ProxyUserLB.Enabled = false;

                        ProxyPasswordTB.Enabled = false;
                        ProxyPasswordLB.Enabled = false;
                    }
                }
                else
                {
                    ProxyUserTB.Enabled = false;
                    ProxyUserLB.Enabled = false;

                    ProxyPasswordTB.Enabled = false;
                    ProxyPasswordLB.Enabled = false;
                }

                Logger.Debugs("ProxyCheckPasswordChange End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ProxyCheckPasswordChange Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 更改是否使用颁发者
        /// </summary>
        /// <param name="enabled">颁发者地址是否可用</param>
        private void UseCertificationChange(Boolean enabled)
        {
            try
            {
                Logger.Debugs("UseCertificationChange Begin...");
                CertificationAddressTB.Enabled = enabled;
                CertificationAddressLB.Enabled = enabled;
                Logger.Debugs("UseCertificationChange End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("UseCertificationChange Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 不使用代理服务器更改变化
        /// </summary>
        private void NoUseProxyRB_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("NoUseProxyRB_Click Begin...");

                // Branches on ManualProxyRB rather than on the clicked button; a radio button is
                // already checked when Click fires, so here manual is off and both helpers disable
                // the proxy and credential fields.
                if (ManualProxyRB.Checked)
                {
                    ProxyMethodChange(true);
                    ProxyCheckPasswordChange();
                }
                else
                {
                    ProxyMethodChange(false);
                    ProxyCheckPasswordChange();
                }

                Logger.Debugs("NoUseProxyRB_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("NoUseProxyRB_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 使用代理服务器更改变化
        /// </summary>
        private void AutoProxyRB_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("AutoProxyRB_Click Begin...");

                // Same body as NoUseProxyRB_Click: this button is already checked, so
                // ManualProxyRB is false and everything manual-only is disabled.
                if (ManualProxyRB.Checked)
                {
                    ProxyMethodChange(true);
                    ProxyCheckPasswordChange();
                }
                else
                {
                    ProxyMethodChange(false);
                    ProxyCheckPasswordChange();
                }

                Logger.Debugs("AutoProxyRB_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("AutoProxyRB_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 使用代理服务器更改变化
        /// </summary>
        private void ManualProxyRB_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("ManualProxyRB_Click Begin...");

                // Here ManualProxyRB is already checked, so the proxy fields are enabled and the
                // credential fields follow ProxyCheckPasswordCB.
                if (ManualProxyRB.Checked)
                {
                    ProxyMethodChange(true);
                    ProxyCheckPasswordChange();
                }
                else
                {
                    ProxyMethodChange(false);
                    ProxyCheckPasswordChange();
                }

                Logger.Debugs("ManualProxyRB_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ManualProxyRB_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 更改代理类型
        /// </summary>
        private void ProxyTypeCB_SelectionChangeCommitted(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("ProxyTypeCB_SelectionChangeCommitted Begin...");



                Logger.Debugs("ProxyTypeCB_SelectionChangeCommitted End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ProxyTypeCB_SelectionChangeCommitted Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 是否使用验证
        /// </summary>
        private void ProxyCheckPasswordCB_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("ProxyCheckPasswordCB_Click Begin...");

                // The checkbox has already toggled when Click fires, so the helper sees the new
                // state.
                ProxyCheckPasswordChange();

                Logger.Debugs("ProxyCheckPasswordCB_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ProxyCheckPasswordCB_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 是否使用颁发者
        /// </summary>
        private void UseCertificationCB_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("UseCertificationCB_Click Begin...");

                // Enables the address box to match the current state of UseCertificationCB.
                UseCertificationChange(UseCertificationCB.Checked);

                Logger.Debugs("UseCertificationCB_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("UseCertificationCB_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 是否使用企业用户
        /// </summary>
        private void UseCompanyUserCB_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("UseCompanyUserCB_Click Begin...");



                Logger.Debugs("UseCompanyUserCB_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("UseCompanyUserCB_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 更新代理服务器设置模块
        /// </summary>
        private void ReadAdvancedSettingProxyFromUI()
        {
            try
            {
                Logger.Debugs("ReadAdvancedSettingProxyFormUI Begin...");

                // Returns early for the no-proxy and automatic methods, so type, address, port and
                // credentials in the model keep the values copied from the shared model.
                if (NoUseProxyRB.Checked)
                {
                    advancedsettingmodel.ProxyMethod = AdvancedSettingModel.ProxyMethodType.NoUseProxy;
                    return;
                }

                if (AutoProxyRB.Checked)
                {
                    advancedsettingmodel.ProxyMethod = AdvancedSettingModel.ProxyMethodType.AutoProxy;
                    return;
                }

                advancedsettingmodel.ProxyMethod = AdvancedSettingModel.ProxyMethodType.ManualProxy;

                // Every index maps to HTTP.
                switch (ProxyTypeCB.SelectedIndex)
                {
                    case 0:
                        advancedsettingmodel.ProxyInternet = AdvancedSettingModel.ProxyInternetType.HTTP;
                        break;
                    default:
                        advancedsettingmodel.ProxyInternet = AdvancedSettingModel.ProxyInternetType.HTTP;
                        break;
                }

                // Trimmed, so " 8080 " is stored as "8080"; the port stays a string and is not
                // parsed or range-checked here.
                advancedsettingmodel.ProxyAddress = ProxyAddressTB.Text.Trim();
                advancedsettingmodel.ProxyPort = ProxyPortTB.Text.Trim();

                // When unchecked only the flag is cleared; user and password in the model keep
                // their loaded values.
                if (ProxyCheckPasswordCB.Checked)
                {
                    advancedsettingmodel.ProxyCheckPassword = true;
                    advancedsettingmodel.ProxyUser = ProxyUserTB.Text.Trim();
                    advancedsettingmodel.ProxyPassword = ProxyPasswordTB.Text.Trim();
                }
                else
                {
                    advancedsettingmodel.ProxyCheckPassword = false;
                }

                Logger.Debugs("ReadAdvancedSettingProxyFormUI End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ReadAdvancedSettingProxyFormUI Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 更新服务器端设置模块
        /// </summary>
        private void ReadAdvancedSettingServerFromUI()
        {
            try
            {
                Logger.Debugs("ReadAdvancedSettingServerFormUI Begin...");

                // Trimmed text, normally already ending in "/" because of the Leave handler.
                advancedsettingmodel.ServerAddress = EvritraServerAddressTB.Text.Trim();

                // With certification on, the trimmed address is stored; with it off,
                // UseCompanyUser is also forced to false.
                if (UseCertificationCB.Checked)
                {
                    advancedsettingmodel.UseCertification = true;
                    advancedsettingmodel.CertificationAddress = CertificationAddressTB.Text.Trim();
                }
                else
                {
                    advancedsettingmodel.UseCertification = false;
                    if (CertificationAddressTB.Text.Trim() == "")
                    {
                        advancedsettingmodel.CertificationAddress = CertificationAddressTB.Text.Trim();
                    }

                    advancedsettingmodel.UseCompanyUser = false;
                }

                Logger.Debugs("ReadAdvancedSettingServerFormUI End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ReadAdvancedSettingServerFormUI Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 更新供Config界面使用的高级设置Model
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("OKButton_Click Begin...");

                this.DialogResult = DialogResult.OK;

                // Both readers must run before the comparison below, which reads the updated
                // working copy.
                ReadAdvancedSettingProxyFromUI();
                ReadAdvancedSettingServerFromUI();

                // With no shared model yet (as Load allows), an empty one is compared and filled.
                if (ThisAddIn.CurrentAdvancedSettingsModel == null)
                {
                    ThisAddIn.CurrentAdvancedSettingsModel = new AdvancedSettingModel();
                }

                // Only server address, UseCertification and CertificationAddress count here; proxy
                // changes alone never set IsReLogin. The notice appears only when already logged
                // in, but the flag is set either way.
                if ((ThisAddIn.CurrentAdvancedSettingsModel.ServerAddress != advancedsettingmodel.ServerAddress) ||
                    (ThisAddIn.CurrentAdvancedSettingsModel.UseCertification != advancedsettingmodel.UseCertification) ||
                    (ThisAddIn.CurrentAdvancedSettingsModel.CertificationAddress != advancedsettingmodel.CertificationAddress))
                {
                    if (ThisAddIn.IsLogin)
                    {
                        string message = LanguageManager.GetString(LD_STRING_TABLE.LoginInfoChange);
                        MessageBox.Show(message, CommonConfigure.EvritraStr);
                    }

                    IsReLogin = true;
                }

                // Copies into the instance ThisAddIn already holds instead of assigning a new
                // reference to it.
                advancedsettingmodel.CopyTo(ThisAddIn.CurrentAdvancedSettingsModel);

                // Persists by ID: updates the existing row if one is found, otherwise inserts a
                // new one.
                if (SqlHelper.IsExistAdvancedSetting(advancedsettingmodel.ID))
                {
                    SqlHelper.UpdataAdvancedSetting(advancedsettingmodel);
                }
                else
                {
                    SqlHelper.InsertAdvancedSetting(advancedsettingmodel);
                }

                // Reached only after saving; if any step above throws, the exception is logged and
                // Close is skipped.
                Close();

                Logger.Debugs("OKButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("OKButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 关闭Form
        /// </summary>
        private void CancleButton_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("CancleButton_Click Begin...");

                // Leaves the shared model and the database untouched; the working copy is simply
                // dropped.
                this.DialogResult = DialogResult.Cancel;
                Close();

                Logger.Debugs("CancleButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("CancleButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 焦点离开验证
        /// </summary>
        private void EvritraServerAddressTB_Leave(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("EvritraServerAddressTB_Leave Begin...");

                // Adds a trailing slash when leaving the box: " host " becomes "host/", and an
                // empty box becomes "/".
                if (!EvritraServerAddressTB.Text.Trim().EndsWith("/"))
                {
                    EvritraServerAddressTB.Text = EvritraServerAddressTB.Text.Trim() + "/";
                }

                Logger.Debugs("EvritraServerAddressTB_Leave End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("EvritraServerAddressTB_Leave Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 焦点离开验证
        /// </summary>
        private void CertificationAddressTB_Leave(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("CertificationAddressTB_Leave Begin...");

                // Same trailing-slash handling as EvritraServerAddressTB_Leave.
                if (!CertificationAddressTB.Text.Trim().EndsWith("/"))
                {
                    CertificationAddressTB.Text = CertificationAddressTB.Text.Trim() + "/";
                }

                Logger.Debugs("CertificationAddressTB_Leave End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("CertificationAddressTB_Leave Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 恢复默认按钮
        /// </summary>
        private void RestoreDefaultButton_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("RestoreDefaultButton_Click Begin...");

                // Resets only the server tab to a fixed default address with certification off and
                // an empty certification address; proxy settings are untouched and nothing is
                // saved until OK.
                EvritraServerAddressTB.Text = "https://console.example/";

                UseCertificationCB.Checked = false;
                UseCertificationChange(false);
                CertificationAddressTB.Text = "";

                Logger.Debugs("RestoreDefaultButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("RestoreDefaultButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }
        #endregion
    }
}
