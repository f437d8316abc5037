using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DBHelper;
using DBHelper.Model;
using MelbeNex;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace BralaRa.Tests
{
    [Collection("AddIn")]
    public class QuitTests
    {
        private readonly AddInFixture fixture;

        public QuitTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Outlook quits (the stand-in raises Quit once per run) while a sent mail waits for its upload: the mail is in
        /// Drafts and recorded, and the record asks the next start. That start's Application_MAPILogonComplete asks with a
        /// MessageBox, so the test goes on from the answer Yes: GetDraftBoxMail finds the draft and opens its window.
        /// </summary>
        [Fact]
        public void QuitWhileAMailUploadsSavesItToDraftsAndTheNextStartReopensIt()
        {
            UserModel user = ThisAddIn.CurrentUserModel;
            bool attachmentType = user.AttachmentType, sendMailTip = user.SendMailTip;
            user.AttachmentType = true;
            user.SendMailTip = false;
            MailItem mail = (MailItem)fixture.Outlook.CreateItem(OlItemType.olMailItem);
            mail.Subject = "Plans before quit";
            mail.Attachments.Add(fixture.MakeFile("plans.bin", 300000), Type.Missing, Type.Missing, Type.Missing);
            try
            {
                // The upload's first step (SaveAttachment) takes this lock, so the mail is still uploading at quit.
                lock (ThisAddIn.lockobj)
                {
                    mail.Send();
                    Assert.Single(EvritraMail.Instance.EvritraMailItemList);

                    AnswerMessageBox(DialogResult.OK);
                    fixture.Outlook.Quit();

                    Assert.Contains(mail, fixture.Outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderDrafts).Items.Cast<MailItem>());
                    DraftBoxMailModel record = Assert.Single(SQLiteHelper.Instance.AllDraftBoxMail());
                    Assert.Equal(mail.Subject, record.MailSubject);
                    Assert.Equal(mail.CreationTime, record.MailCreateTime);
                    Assert.True(SQLiteHelper.Instance.LastRecordDraftBox().IsTipDraftBox);

                    fixture.AddIn.GetDraftBoxMail();
                    Assert.Same(mail, fixture.Outlook.ActiveInspector().CurrentItem);
                    mail.GetInspector.Close(OlInspectorClose.olDiscard);
                }
            }
            finally
            {
                // The upload then finds the mail saved and leaves it alone, so its pending entry stays: this process goes on.
                EvritraMail.Instance.RemoveEvritraMailItem(EvritraMail.Instance.FindEvritraMailItem(mail));
                EvritraAttachments.Instance.ClearEvritraAttachmentItem(mail.GetHashCode());
                user.AttachmentType = attachmentType;
                user.SendMailTip = sendMailTip;
            }
        }

        /// <summary>Answers the next MessageBox (a Form under Mono) from another thread, as the user would.</summary>
        private static void AnswerMessageBox(DialogResult answer)
        {
            new Thread(() =>
            {
                Form box;
                while ((box = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm")) == null)
                {
                    Thread.Sleep(50);
                }
                box.Invoke((Action)(() => box.DialogResult = answer));
            }) { IsBackground = true }.Start();
        }
    }
}
