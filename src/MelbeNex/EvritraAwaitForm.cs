/*
 * Shows the progress of a batch of attachments in a borderless window: one list item per
 * attachment, an overall progress bar, and a label built from the localized programtext pattern
 * with a total and a finished count. Worker code calls the public methods (InitEvritraAwaitForm,
 * AddDataRow, UpdataDataRow, RemoveDataRow, ClearDataRow, UpdataMainProgressBar, AutoCloseForm),
 * and each one uses Control.Invoke to run a private counterpart on the UI thread, so the form's
 * handle must exist before they are called. The field count holds the total, and the finished
 * figure is derived as count minus the items still listed. The cancel paths remove rows, shrink
 * count and pass the removed attachments' Tag objects with mailItemObj to CancleTaskByNames, or
 * call CancleTask for a cancel-all. Every method catches and logs its own exceptions, so a failed
 * call leaves the form as it was and does not rethrow.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using CommonHelper.Def;
using CommonHelper.Enum;
using CommonHelper.Language;
using BralaRa;
using BralaRa.NetControls;
using BralaRa.NetControls.Contols;
using BralaRa.Forms;
using BralaRa.Properties;

namespace MelbeNex
{
    public partial class EvritraAwaitForm : BaseForm
    {
        #region 全局变量

        /// <summary>
        /// FORMWIDTH
        /// </summary>
        private const int FormWidth = 516;

        /// <summary>
        /// FORMHIGTH
        /// </summary>
        private const int FormHeight = 480;

        /// <summary>
        /// 用于计算DPI,设置控件大小
        /// </summary>
        private double DPIXRate = 1.0000;

        /// <summary>
        /// Vertical counterpart of DPIXRate; both stay at 1.0 if the constructor throws before it
        /// computes them, and then Load and OpenButton_Click lay out at the unscaled design sizes.
        /// </summary>
        private double DPIYRate = 1.0000;

        /// <summary>
        /// logger
        /// </summary>
        private ILogger logger;

        /// <summary>
        /// 附件进度条描述
        /// </summary>
        private readonly String programtext = LanguageManager.GetString(LD_STRING_TABLE._attachedprogress);

        /// <summary>
        /// logger
        /// </summary>
        public ILogger Logger
        {
            // The logger is created on first use. The constructor's first statement already goes
            // through here, so it exists before InitializeComponent runs.
            get
            {
                if (logger == null)
                {
                    logger = CommonHelper.LoggerManager.Instance.Create(LayerEnum.UI, GetType().ToString());
                }
                return logger;
            }
        }

        /// <summary>
        /// MailItem
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public object mailItemObj;

        /// <summary>
        /// counts
        /// </summary>
        private int count;

        /// <summary>
        /// CANCLETASK
        /// </summary>
        public CancleTaskDeleget CancleTask;

        /// <summary>
        /// CANCLETASKBYNAMES
        /// </summary>
        public CancleTaskByNamesDelegate CancleTaskByNames;
        #endregion
        #region 方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public EvritraAwaitForm()
        {
            // The order matters: the UI culture is set before InitializeComponent so that
            // ApplyResources loads the localized texts and sizes, and the form's size is read only
            // after those resources have been applied.
            try
            {
                Logger.Debugs(@"EvritraAwaitForm Begin...");
                //设置语言
                Thread.CurrentThread.CurrentUICulture = LanguageManager.GetCultureInfo();
                // Creates the controls and applies the culture's resources, which set the form's
                // Size that is read below.
                InitializeComponent();
                //为计算DPI的固定设置值
                CommonConfigure.DPIXBase = FormWidth;
                // These are static settings on CommonConfigure, so every later reader, including
                // other forms, sees this form's 516 by 480 design size as the base.
                CommonConfigure.DPIYBase = FormHeight;
                //获取当前DPI
                CommonConfigure.DPIX = Size.Width;
                // The form's size as produced by the applied resources becomes the current measure
                // that is compared with the design size.
                CommonConfigure.DPIY = Size.Height;
                //计算DPI倍率
                DPIXRate = (CommonConfigure.DPIX / CommonConfigure.DPIXBase);
                // Each rate is the current size divided by the design size. Load and
                // OpenButton_Click pass these rates to CommonConfigure.GetToDPIX and GetToDPIY to
                // place and size controls.
                DPIYRate = (CommonConfigure.DPIY / CommonConfigure.DPIYBase);
                // Layout is done in Load rather than here, so the controls are positioned with the
                // rates computed just above.
                Load += EvritraAwaitForm_Load;
                Logger.Debugs(@"EvritraAwaitForm End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"EvritraAwaitForm Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Load
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void EvritraAwaitForm_Load(object sender, EventArgs e)
        {
            // Positions the controls at their design coordinates, scaled by the rates, and sets
            // the starting text of the label.
            try
            {
                Logger.Debugs(@"EvritraAwaitForm_Load Begin...");
                // count is still 0 here unless InitEvritraAwaitForm ran before Load, so the label
                // starts at a total of 0 and 0 finished.
                ProgressLb.Text = string.Format(programtext, count, 0);
                //设置各控件UI
                panel1.Location = new Point(CommonConfigure.GetToDPIX(19, DPIXRate), CommonConfigure.GetToDPIY(104, DPIYRate));
                // Both cancel buttons are placed at the same scaled point (420, 436), so they
                // overlap. CancleOneTaskButton was added to Controls before CancleTaskButton,
                // which puts it higher in the z-order.
                CancleTaskButton.Location = new Point(CommonConfigure.GetToDPIX(420, DPIXRate), CommonConfigure.GetToDPIY(436, DPIYRate));
                CancleOneTaskButton.Location = new Point(CommonConfigure.GetToDPIX(420, DPIXRate), CommonConfigure.GetToDPIY(436, DPIYRate));
                // The list panel sits at y 115, eleven design units below panel1 at y 104, with
                // the same left edge of 19.
                panel2.Location = new Point(CommonConfigure.GetToDPIX(19, DPIXRate), CommonConfigure.GetToDPIY(115, DPIYRate));
                panel3.Location = new Point(0, 0);
                // panel3 carries the header background image and is docked to fill the whole form.
                // Once Dock is set, the Location set just before it no longer decides where the
                // panel sits.
                panel3.Dock = DockStyle.Fill;
                // Only x is scaled. The close button stays on the top edge, and 488 is 28 units
                // short of the 516 design width, so it lands near the right corner.
                FormCloseButton.Location = new Point(CommonConfigure.GetToDPIX(488, DPIXRate), 0);
                Logger.Debugs(@"EvritraAwaitForm_Load End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"EvritraAwaitForm_Load Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// SetTextDelegate
        /// </summary>
        /// <param name="ctrl">Control</param>
        /// <param name="str">string</param>
        public delegate void SetTextDelegate(Control ctrl, string str);

        /// <summary>
        /// 初始化窗体信息
        /// </summary>
        /// <param name="counts">int</param>
        /// <param name="sucesscounts">int</param>
        public void InitEvritraAwaitForm(int counts, int sucesscounts = 0)
        {
            // Sets the total and rewrites the label. The cancel handlers also call this from the
            // UI thread with only the new total, so sucesscounts is 0 there, and they overwrite
            // the label right afterwards with the real finished count.
            try
            {
                Logger.Debugs(@"InitEvritraAwaitForm Begin...");
                // count is written on the calling thread, not inside the Invoke call. Remove and
                // the cancel handlers read it later on the UI thread.
                count = counts;
                var setTextDelegate = new SetTextDelegate(SetText);
                // Invoke blocks until SetText has run on the UI thread. If the label's handle does
                // not exist yet, Invoke throws, the catch below logs it, and the label keeps its
                // old text.
                ProgressLb.Invoke(setTextDelegate,
                                  new object[] { ProgressLb, string.Format(programtext, count, sucesscounts) });
                Logger.Debugs(@"InitEvritraAwaitForm End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"InitEvritraAwaitForm Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="ctrl">Control</param>
        /// <param name="str">string</param>
        private void SetText(Control ctrl, string str)
        {
            try
            {
                Logger.Debugs(@"SetText Begin...");
                // This runs on the UI thread, reached through Invoke in InitEvritraAwaitForm.
                ctrl.Text = str;
                Logger.Debugs(@"SetText End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"SetText Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// DGVAddDataRow
        /// </summary>
        /// <param name="attachmentname">string</param>
        /// <param name="resttime">string</param>
        /// <param name="value">string</param>
        /// <param name="attachmentObj">object</param>
        /// <param name="filesize">string</param>
        private delegate void DGVAddDataRow(string attachmentname, string resttime, string value, object attachmentObj = null, string filesize = "");

        /// <summary>
        /// 增加数据行到列表
        /// </summary>
        /// <param name="attachmentname">string</param>
        /// <param name="resttime">string</param>
        /// <param name="value">string</param>
        /// <param name="attachmentObj">object</param>
        /// <param name="filesize">string</param>
        public void AddDataRow(string attachmentname, string resttime, string value, object attachmentObj = null, string filesize = "")
        {
            // Marshals Add to the UI thread through listViewEx1. The arguments go through Invoke's
            // params array in the delegate's parameter order.
            try
            {
                Logger.Debugs(@"AddDataRow Begin...");
                DGVAddDataRow adddgv = Add;
                listViewEx1.Invoke(adddgv, attachmentname, resttime, value, attachmentObj, filesize);
                Logger.Debugs(@"AddDataRow End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"AddDataRow Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 增加数据行到列表
        /// </summary>
        /// <param name="attachmentname">string</param>
        /// <param name="resttime">string</param>
        /// <param name="value">string</param>
        /// <param name="attachmentObj">object</param>
        /// <param name="filesize">string</param>
        private void Add(string attachmentname, string resttime, string value, object attachmentObj = null, string filesize = "")
        {
            // Builds the list item. The file name also serves as ImagePath, progress starts at 0,
            // and resttime is shown in the Speed field. Tag keeps attachmentObj so that a cancel
            // can hand that same object back to CancleTaskByNames.
            var item = new ListViewItemEx();
            item.FileName = attachmentname;
            item.ImagePath = attachmentname;
            item.FileSize = filesize;
            item.ProgressValue = 0;
            item.Speed = resttime;
            item.Tag = attachmentObj;
            // The item's own cancel action is wired to the overload that takes a file name and the
            // item, and it removes that item without asking for confirmation.
            item.CancleOneTask = new ListViewItemEx.CancleOneTaskDelegate(CancleOneTaskButton_Click);
            // The key is the new item's own hash code, not the file name, so two attachments with
            // the same name get separate entries.
            listViewEx1.AddItem(item.GetHashCode(), item);
        }

        /// <summary>
        /// 从列表删除一条数据
        /// </summary>
        /// <param name="attachmentname">string</param>
        private delegate void DGVRemoveDataRow(string attachmentname);

        /// <summary>
        /// RemoveDataRow
        /// </summary>
        /// <param name="attachmentname">string</param>
        public void RemoveDataRow(string attachmentname)
        {
            // Marshals Remove to the UI thread. Remove is also public, but it touches controls
            // directly, so call it straight away only from the UI thread.
            try
            {
                Logger.Debugs(@"RemoveDataRow Begin...");
                DGVRemoveDataRow removedgv = Remove;
                listViewEx1.Invoke(removedgv, attachmentname);
                Logger.Debugs(@"RemoveDataRow End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"RemoveDataRow Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 从列表删除一条数据
        /// </summary>
        /// <param name="attachmentname">string</param>
        public void Remove(string attachmentname)
        {
            try
            {
                Logger.Debugs(@"Remove Begin...");
                // The item to drop is found by its attachment name, not by the hash-code key used
                // when it was added.
                listViewEx1.RemoveItemAtName(attachmentname);
                // Finished files are the total from InitEvritraAwaitForm minus the items still
                // listed. With count 5 and 2 items left, the label gets 5 and 3. If count was
                // never set, it is 0 and the finished figure goes negative.
                ProgressLb.Text = string.Format(programtext, count, (count - listViewEx1.GetItemCount()));
                Logger.Debugs(@"Remove End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"Remove Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// DGVClearDataRow
        /// </summary>
        private delegate void DGVClearDataRow();

        /// <summary>
        /// 清除数据行
        /// </summary>
        public void ClearDataRow()
        {
            // Empties the list on the UI thread. It leaves count, the label and the main progress
            // bar unchanged.
            try
            {
                Logger.Debugs(@"ClearDataRow Begin...");
                DGVClearDataRow deletedgv = Clear;
                listViewEx1.Invoke(deletedgv);
                Logger.Debugs(@"ClearDataRow End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"ClearDataRow Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 清除所有的数据行
        /// </summary>
        private void Clear()
        {
            // Called only through ClearDataRow's Invoke, so it already runs on the UI thread.
            try
            {
                Logger.Debugs(@"Clear Begin...");
                listViewEx1.ClearItem();
                Logger.Debugs(@"Clear End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"Clear Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 更新整体进度条
        /// </summary>
        /// <param name="value">int</param>
        public void UpdataMainProgressBar(int value)
        {
            // Clamps the value to the range 0 to 100 before marshalling. For example, 130 becomes
            // 100 and -5 becomes 0.
            try
            {
                //更新进度条
                value = value < 0 ? 0 : value;
                value = value > 100 ? 100 : value;
                // Invoke goes through MainProgressBar's handle, so ChangeValue reads and writes
                // the bar on the UI thread.
                ChangeValueDelegate changeValueDelegate = ChangeValue;
                MainProgressBar.Invoke(changeValueDelegate, value);
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"UpdataMainProgressBar Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// ChangeValueDelegate
        /// </summary>
        /// <param name="value">int</param>
        private delegate void ChangeValueDelegate(int value);

        /// <summary>
        /// ChangeValue
        /// </summary>
        /// <param name="value">int</param>
        private void ChangeValue(int value)
        {
            // The bar only moves forward. At 60, a new value of 40 is ignored and 75 is applied.
            // Nothing shown here moves it back down, and ClearDataRow does not reset it either.
            try
            {
                if (value >= MainProgressBar.Value)
                {
                    MainProgressBar.Value = value;
                }
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"ChangeValue Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// DGVUpdataDataRow
        /// </summary>
        /// <param name="attacmentindex">string</param>
        /// <param name="value">int</param>
        /// <param name="resttime">string</param>
        /// <param name="speedtime">string</param>
        private delegate void DGVUpdataDataRow(string attacmentindex, int value, string resttime, string speedtime= "");

        /// <summary>
        /// 更新列表中数据行的状态
        /// </summary>
        /// <param name="attachmentindex">string</param>
        /// <param name="value">int</param>
        /// <param name="resttime">string</param>
        /// <param name="speedtime">string</param>
        public void UpdataDataRow(string attachmentindex, int value, string resttime, string speedtime = "")
        {
            // Marshals the per-item update to the UI thread. attachmentindex is a string that
            // listViewEx1.UpdataItem uses to find the item to update.
            try
            {
                DGVUpdataDataRow updatadgv = Updata;
                listViewEx1.Invoke(updatadgv, attachmentindex, value, resttime , speedtime);
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"UpdataDataRow Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 更新列表中数据行的状态
        /// </summary>
        /// <param name="attachmentindex">string</param>
        /// <param name="value">int</param>
        /// <param name="resttime">string</param>
        /// <param name="speedtime">string</param>
        private void Updata(string attachmentindex, int value, string resttime, string speedtime = "")
        {
            // Runs on the UI thread through UpdataDataRow's Invoke.
            try
            {
                listViewEx1.UpdataItem(attachmentindex, value, resttime, speedtime);
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"Updata Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        ///关闭窗口
        /// </summary>
        private delegate void AutoCloseDelegate();

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void AutoCloseForm()
        {
            // Invoke goes through the form itself, so AutoClose runs on the UI thread even when
            // the caller is a worker thread. This call blocks until the form has closed.
            try
            {
                Logger.Debugs(@"AutoCloseForm Begin...");
                AutoCloseDelegate autoclosedelegate = AutoClose;
                Invoke(autoclosedelegate);
                Logger.Debugs(@"AutoCloseForm End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"AutoCloseForm Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void AutoClose()
        {
            try
            {
                Logger.Debugs(@"AutoClose Begin...");
                // The list is emptied before Close, so the items do not outlive the closing form.
                listViewEx1.ClearItem();
                Close();
                Logger.Debugs(@"AutoClose End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"AutoClose Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// OpenButton点击
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void OpenButton_Click(object sender, EventArgs e)
        {
            // Toggles between a short header-only window and the full window, and the button's own
            // text records which state it is in.
            try
            {
                Logger.Debugs(@"OpenButton_Click Begin...");
                var unfoldstr = LanguageManager.GetString(LD_STRING_TABLE._unfold);
                // The comparison is with the localized unfold text plus " >>". If the button's
                // resource text does not match that exactly, the first click takes the else branch
                // and only sets that text.
                if (OpenButton.Text == unfoldstr + @" >>")
                {
                    OpenButton.Text = @"<< " + unfoldstr;
                    // The collapsed state uses a background image for the short height, and the
                    // form shrinks to the full width by 110 design units.
                    panel3.BackgroundImage = Resources.LocalFolderProgressBg_110;
                    Size = new Size(CommonConfigure.GetToDPIX(FormWidth, DPIXRate),
                                    CommonConfigure.GetToDPIY(110, DPIYRate));
                }
                else
                {
                    OpenButton.Text = unfoldstr + @" >>";
                    panel3.BackgroundImage = Resources.LocalFolderProgressBg;
                    // The expanded state restores the full 516 by 480 design size, scaled by the
                    // rates, along with the matching background.
                    Size = new Size(CommonConfigure.GetToDPIX(FormWidth, DPIXRate),
                                    CommonConfigure.GetToDPIY(FormHeight, DPIYRate));
                }
                Logger.Debugs(@"OpenButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"OpenButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 取消所有任务
        /// </summary>
        public delegate void CancleTaskDeleget();

        /// <summary>
        /// CancleTaskButton点击
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void CancleTaskButton_Click(object sender, EventArgs e)
        {
            // After the user confirms, this calls the CancleTask hook only. It does not touch the
            // list, count or the label, and nothing happens if no handler is set.
            try
            {
                Logger.Debugs(@"CancleTaskButton_Click Begin...");
                var cancledes = LanguageManager.GetString(LD_STRING_TABLE._cancledes);
                DialogResult dr = MessageBox.Show(cancledes, CommonConfigure.EvritraStr, MessageBoxButtons.OKCancel);
                if (dr == DialogResult.OK && CancleTask != null)
                {
                    CancleTask();
                }
                Logger.Debugs(@"CancleTaskButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"CancleTaskButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 取消指定任务
        /// </summary>
        /// <param name="AttachmentDisplayNameList">List object</param>
        /// <param name="MailItemObj">MailItemObj</param>
        public delegate void CancleTaskByNamesDelegate(List<object> AttachmentDisplayNameList, object MailItemObj);

        /// <summary>
        /// CancleOneTaskButton点击
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void CancleOneTaskButton_Click(object sender, EventArgs e)
        {
            // Cancels the rows selected in dgv, which is the DataGridView and not the list view.
            try
            {
                Logger.Debugs(@"CancleOneTaskButton_Click Begin...");
                var cancledes = LanguageManager.GetString(LD_STRING_TABLE._cancledes);
                DialogResult dr = MessageBox.Show(cancledes, CommonConfigure.EvritraStr, MessageBoxButtons.OKCancel);
                // Choosing Cancel leaves the rows, the counts and the uploads as they are.
                if (dr != DialogResult.OK)
                {
                    return;
                }
                // All the Tags are collected before any row is removed, so every selected row's
                // attachment object is kept for the callback.
                List<object> attachmentobjlist = new List<object>();
                foreach (DataGridViewRow row in dgv.SelectedRows)
                {
                    attachmentobjlist.Add(row.Tag);
                }
                foreach (DataGridViewRow row in dgv.SelectedRows)
                {
                    dgv.Rows.Remove(row);
                }
                // The cancelled attachments drop out of the total rather than counting as finished;
                // files already finished still count.
                InitEvritraAwaitForm(count - attachmentobjlist.Count);
                // Here the finished figure uses dgv's row count. For example, with count 5, dgv at
                // 4 rows and 2 of them selected, count becomes 3 and the label shows 3 and 1.
                ProgressLb.Text = string.Format(programtext, count, (count - dgv.Rows.Count));

                // The callback runs only when a handler is set and at least one row was selected.
                // It gets the Tag objects together with mailItemObj.
                if (CancleTaskByNames != null && attachmentobjlist.Count != 0)
                {
                    CancleTaskByNames(attachmentobjlist, mailItemObj);
                }
                Logger.Debugs(@"CancleOneTaskButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"CancleOneTaskButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// CancleOneTaskButton点击
        /// </summary>
        /// <param name="filename">string</param>
        /// <param name="sender">object</param>
        private void CancleOneTaskButton_Click(string filename, object sender)
        {
            // Reached through an item's CancleOneTask delegate, with no confirmation dialog.
            // sender must be the ListViewItemEx itself, because its Tag is what gets reported and
            // it is the item that gets removed.
            try
            {
                Logger.Debugs(@"CancleOneTaskButton_Click Begin...");
                List<object> attachmentobjlist = new List<object>();
                ListViewItemEx item = sender as ListViewItemEx;
                attachmentobjlist.Add(item.Tag);
                listViewEx1.RemoveItem(item);
                // The cancelled attachment leaves the total instead of counting as finished; files
                // already finished still count.
                InitEvritraAwaitForm(count - 1);
                // For example, count 5 drops to 4 above. With 2 items still listed, the label then
                // shows 4 and 2.
                ProgressLb.Text = string.Format(programtext, count, (count - listViewEx1.GetItemCount()));

                if (CancleTaskByNames != null && attachmentobjlist.Count != 0)
                {
                    CancleTaskByNames(attachmentobjlist, mailItemObj);
                }
                Logger.Debugs(@"CancleOneTaskButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"CancleOneTaskButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// SelectionChanged
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void dgv_SelectionChanged(object sender, EventArgs e)
        {
            // Enables both cancel buttons while dgv has a selected row and disables both when it
            // has none. The null branch disables only CancleOneTaskButton.
            try
            {
                Logger.Debugs(@"dgv_SelectionChanged Begin...");
                if (dgv.SelectedRows == null)
                {
                    CancleOneTaskButton.Enabled = false;
                }
                else if (dgv.SelectedRows.Count == 0)
                {
                    CancleOneTaskButton.Enabled = false;
                    CancleTaskButton.Enabled = false;
                }
                else
                {
                    CancleOneTaskButton.Enabled = true;
                    CancleTaskButton.Enabled = true;
                }
                Logger.Debugs(@"dgv_SelectionChanged End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"dgv_SelectionChanged Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// CloseButton点击
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Only closes the window. Running uploads are not cancelled here and CancleTask is not
            // called.
            try
            {
                Logger.Debugs(@"CloseButton_Click Begin...");
                Close();
                Logger.Debugs(@"CloseButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs(@"CloseButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// FormCloseButton_Click
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void FormCloseButton_Click(object sender, EventArgs e)
        {
            // The header close button behaves like CloseButton: it closes the window without
            // cancelling anything.
            Close();
        }

        /// <summary>
        /// ReleaseCapture
        /// </summary>
        /// <returns>bool</returns>
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// SendMessage
        /// </summary>
        /// <param name="hwnd">hwnd</param>
        /// <param name="wMsg">int</param>
        /// <param name="wParam">int</param>
        /// <param name="lParam">int</param>
        /// <returns>bool</returns>
        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        /// <summary>
        /// MouseDown
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">MouseEventArgs</param>
        private void EvritraAwaitForm_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts a drag. Presses with other buttons are ignored.
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                // Releasing the mouse capture taken by the button press lets the system command
                // sent next take over the drag of this borderless form. Both the form and the
                // header panel3 send their left-button presses here. 0xF012 is SC_MOVE with
                // HTCAPTION, a move as from the title bar.
                SendMessage(Handle, 0x112, 0xF012, 0);
            }
        }

        /// <summary>
        /// MouseDown
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">MouseEventArgs</param>
        private void FormCloseButton_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as Button).BackColor = Color.Transparent;
            (sender as Button).BackgroundImage = Resources.SettingClose_Press;
        }

        /// <summary>
        /// MouseEnter
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void FormCloseButton_MouseEnter(object sender, EventArgs e)
        {
            (sender as Button).BackColor = Color.Transparent;
            (sender as Button).BackgroundImage = Resources.SettingClose_Hover;
        }

        /// <summary>
        /// MouseLeave
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void FormCloseButton_MouseLeave(object sender, EventArgs e)
        {
            (sender as Button).BackColor = Color.Transparent;
            (sender as Button).BackgroundImage = Resources.SettingClose_Normal;
        }

        /// <summary>
        /// MouseUp
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">MouseEventArgs</param>
        private void FormCloseButton_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as Button).BackColor = Color.Transparent;
            (sender as Button).BackgroundImage = Resources.SettingClose_Normal;
        }

        /// <summary>
        /// EnabledChanged
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void CancleTaskButton_EnabledChanged(object sender, EventArgs e)
        {
            // Shared by both cancel buttons. Its image follows Enabled, so dgv_SelectionChanged
            // enabling or disabling them also swaps their backgrounds.
            if ((sender as Button).Enabled)
            {
                (sender as Button).BackgroundImage = Resources.BtnBg76_27_Normal;
            }
            else
            {
                (sender as Button).BackgroundImage = Resources.BtnBg76_27_NoEnabled;
            }
        }

        /// <summary>
        /// MouseDown
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">MouseEventArgs</param>
        private void CancleTaskButton_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as Button).BackgroundImage = Resources.BtnBg76_27_Press;
        }

        /// <summary>
        /// MouseEnter
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void CancleTaskButton_MouseEnter(object sender, EventArgs e)
        {
            (sender as Button).BackgroundImage = Resources.BtnBg76_27_Hover;
        }

        /// <summary>
        /// MouseLeave
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void CancleTaskButton_MouseLeave(object sender, EventArgs e)
        {
            (sender as Button).BackgroundImage = Resources.BtnBg76_27_Normal;
        }

        /// <summary>
        /// MouseUp
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">MouseEventArgs</param>
        private void CancleTaskButton_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as Button).BackgroundImage = Resources.BtnBg76_27_Normal;
        }

        /// <summary>
        /// EnabledChanged
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void CloseButton_EnabledChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// MouseDown
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">MouseEventArgs</param>
        private void CloseButton_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as Button).BackgroundImage = Resources.BtnBg120_20_Press;
        }

        /// <summary>
        /// MouseEnter
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void CloseButton_MouseEnter(object sender, EventArgs e)
        {
            (sender as Button).BackgroundImage = Resources.BtnBg120_22_Hover;
        }

        /// <summary>
        /// MouseLeave
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void CloseButton_MouseLeave(object sender, EventArgs e)
        {
            (sender as Button).BackgroundImage = Resources.BtnBg120_20_Normal;
        }

        /// <summary>
        /// MouseUp
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">MouseEventArgs</param>
        private void CloseButton_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as Button).BackgroundImage = Resources.BtnBg120_20_Normal;
        }

        #endregion
    }
}
