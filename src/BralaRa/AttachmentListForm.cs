/*
 * Shows one grid row per attachment, with its progress, time left and speed, plus an overall
 * progress bar. Callers first add a row with AddDataRow under a string key, then update it by
 * integer hash; UpdataDataRow and the finished-upload handler find the row by comparing that
 * hash's decimal text to the row's Tag. Every grid or bar change goes through InvokeOnForm, which
 * moves it to the form's thread and logs any exception instead of throwing it. The handler for
 * finished uploads is subscribed only between Load and FormClosed.
 */
using System;
using System.Windows.Forms;
using CommonHelper;
using CommonHelper.Def;
using CommonHelper.Enum;
using MelbeNex;

namespace BralaRa
{
    /// <summary>
    /// The list of attachments waiting for or in upload, with the overall progress. Rows are keyed
    /// by the Outlook attachment's hash code; the upload callbacks update them from worker threads
    /// and a finished upload (ThisAddIn.FireToAttachmentListForm) removes its row.
    /// </summary>
    public partial class AttachmentListForm : Form
    {
        private ILogger logger;

        public ILogger Logger
        {
            get
            {
                // Created on the first use and then reused for every later log call.
                if (logger == null)
                {
                    logger = LoggerManager.Instance.Create(LayerEnum.UI, this.GetType().ToString());
                }
                return logger;
            }
        }

        public AttachmentListForm()
        {
            InitializeComponent();
        }

        public void InitAttachmentListForm(int progressValue)
        {
            // Goes through the same clamping path as later overall-progress updates.
            UpdataMainProgressBar(progressValue);
        }

        /// <summary>
        /// value is the percent done; attachmentKey names the row for UpdataDataRow.
        /// </summary>
        public void AddDataRow(string attachmentName, string restTime, string value, string attachmentKey, string fileSize)
        {
            InvokeOnForm(() =>
            {
                // Rows.Add returns the new row's index. Cells follow the column order: name, size,
                // progress, time left, speed. Speed starts empty, and value "40" shows as "40%".
                int index = AttachmentDGV.Rows.Add(attachmentName, fileSize, value + "%", restTime, "");
                // The key must be the attachment hash as decimal text, such as "12345", so that
                // UpdataDataRow(12345, ...) and the removal handler can find this row.
                AttachmentDGV.Rows[index].Tag = attachmentKey;
            });
        }

        /// <summary>
        /// A null restTime or speed leaves that cell as it is.
        /// </summary>
        public void UpdataDataRow(int attachmentHash, int value, string restTime, string speed)
        {
            InvokeOnForm(() =>
            {
                DataGridViewRow row = FindRow(attachmentHash);
                // An unknown hash, or a row that is already removed, is ignored without error.
                if (row == null)
                {
                    return;
                }
                row.Cells[ProgressColumn.Index].Value = value + "%";
                if (restTime != null)
                {
                    row.Cells[RestTimeColumn.Index].Value = restTime;
                }
                if (speed != null)
                {
                    row.Cells[SpeedColumn.Index].Value = speed;
                }
            });
        }

        public void UpdataMainProgressBar(int value)
        {
            // The value is clamped because ProgressBar.Value throws outside Minimum..Maximum,
            // which is 0..100 here. For example, 130 becomes 100 and -5 becomes 0.
            InvokeOnForm(() => MainProgressBar.Value = Math.Max(0, Math.Min(100, value)));
        }

        private DataGridViewRow FindRow(int attachmentHash)
        {
            // A linear scan that returns the first row whose Tag matches, so duplicate keys only
            // ever reach the earliest row.
            foreach (DataGridViewRow row in AttachmentDGV.Rows)
            {
                // Compares strings because AddDataRow stores the key as text. A null Tag never
                // matches.
                if ((string)row.Tag == attachmentHash.ToString())
                {
                    return row;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the action on the form's thread once the window exists, otherwise right here.
        /// Exceptions are logged, since the callers are upload callbacks.
        /// </summary>
        private void InvokeOnForm(Action action)
        {
            try
            {
                // Before the window handle exists, the action runs directly on the caller's
                // thread. Afterwards, Invoke blocks the calling thread until the UI thread has run
                // it.
                if (IsHandleCreated && InvokeRequired)
                {
                    Invoke(action);
                }
                else
                {
                    action();
                }
            }
            catch (Exception ex)
            {
                Logger.Debugs("AttachmentListForm InvokeOnForm Ex...");
                Logger.Debugs(ex);
            }
        }

        private void AttachmentListForm_Load(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("AttachmentListForm_Load Begin...");
                // Subscribes while the form is open, so finished uploads remove their rows.
                ThisAddIn.FireToAttachmentListForm += new EventHandler(ThisAddIn_FireToAttachmentListForm);
                Logger.Debugs("AttachmentListForm_Load End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("AttachmentListForm_Load Ex...");
                Logger.Debugs(ex);
            }
        }

        private void AttachmentListForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                Logger.Debugs("AttachmentListForm_FormClosed Begin...");
                // A new delegate still unsubscribes, because delegates compare equal by target and
                // method.
                ThisAddIn.FireToAttachmentListForm -= new EventHandler(ThisAddIn_FireToAttachmentListForm);
                Logger.Debugs("AttachmentListForm_FormClosed End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("AttachmentListForm_FormClosed Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// sender is the EvritraAttachmentItem whose upload finished.
        /// </summary>
        private void ThisAddIn_FireToAttachmentListForm(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("ThisAddIn_FireToAttachmentListForm Begin...");
                EvritraAttachmentItem item = sender as EvritraAttachmentItem;
                InvokeOnForm(() =>
                {
                    // Uses the same hash that callers pass to UpdataDataRow for this attachment.
                    DataGridViewRow row = FindRow(item.OutlookAttachment.GetHashCode());
                    if (row != null)
                    {
                        AttachmentDGV.Rows.Remove(row);
                    }
                });
                Logger.Debugs("ThisAddIn_FireToAttachmentListForm End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ThisAddIn_FireToAttachmentListForm Ex...");
                Logger.Debugs(ex);
            }
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("CloseButton_Click Begin...");
                // Close raises FormClosed, which unsubscribes the finished-upload handler.
                Close();
                Logger.Debugs("CloseButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("CloseButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }
    }
}
