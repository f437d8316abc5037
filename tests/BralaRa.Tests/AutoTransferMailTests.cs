using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DBHelper;
using DBHelper.Model;
using Microsoft.Office.Interop.Outlook;
using ServerHelper.Def;
using ServerHelper.Enum;
using Xunit;

namespace BralaRa.Tests
{
    [Collection("AddIn")]
    public class AutoTransferMailTests
    {
        private readonly AddInFixture fixture;
        /// <summary>
        /// The folder under the fixture's drive where the tests expect the backed-up attachments,
        /// one file per attachment under its own name.
        /// </summary>
        private readonly string backup;

        public AutoTransferMailTests(AddInFixture fixture)
        {
            this.fixture = fixture;
            backup = Path.Combine(fixture.Root, "drive", "users", AddInFixture.UserName, "outlookMailBackupFolder");
        }

        [Fact]
        public void BacksUpADeliveredMailsAttachmentsAndTheNextScanUploadsNothingAgain()
        {
            string report = fixture.MakeFile("report.pdf", 5000), data = fixture.MakeFile("data.csv", 800);
            WithAutoTransfer(() =>
            {
                MailItem mail = fixture.Outlook.DeliverMail("Backup me", "carol@localhost", "Two files.", report, data);
                // The record is written to SQLite right after it is set in memory.
                AddInFixture.WaitFor(() => SQLiteHelper.Instance.LastRecordMail().UploadLastMailTime == mail.ReceivedTime);
                Assert.Equal(mail.ReceivedTime, ThisAddIn.CurrentRecordMailModel.UploadLastMailTime);
                Assert.Equal(File.ReadAllBytes(report), File.ReadAllBytes(Path.Combine(backup, "report.pdf")));
                Assert.Equal(File.ReadAllBytes(data), File.ReadAllBytes(Path.Combine(backup, "data.csv")));

                // Emptying the folder makes a repeated upload visible: if the rescan backed up
                // "Backup me" again, report.pdf and data.csv would reappear next to later.txt.
                foreach (string file in Directory.GetFiles(backup))
                {
                    File.Delete(file);
                }
                ThisAddIn.AutoUploadAttachment();
                // Backups run one mail at a time in arrival order, so once a later mail is recorded the scan's queue is done.
                NextSecond();
                MailItem later = fixture.Outlook.DeliverMail("Later", "carol@localhost", "One file.", fixture.MakeFile("later.txt", 100));
                AddInFixture.WaitFor(() => ThisAddIn.CurrentRecordMailModel.UploadLastMailTime == later.ReceivedTime);
                Assert.Equal(new[] { "later.txt" }, Directory.GetFiles(backup).Select(Path.GetFileName));
            });
        }

        [Fact]
        public void AFailedBackupUploadIsRetried()
        {
            // A folder where the file should land makes the server refuse the upload once it has the bytes.
            Directory.CreateDirectory(Path.Combine(backup, "retry.txt"));
            string retry = fixture.MakeFile("retry.txt", 1500);
            // ServerApi is a non-public instance property, so reflection is used to read it from
            // the add-in's own AutoTransferMail. The handler is hooked on that object, not on a
            // copy.
            ILDServerApi api = (ILDServerApi)typeof(AutoTransferMail).GetProperty("ServerApi", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ThisAddIn.autoTransferMail);
            // On the first refusal the blocking folder is removed, so the retry finds the path
            // free. Successful completions leave it alone.
            EventHandler<AsyncEventWithDataArgs<ErrorCode>> refused = (s, e) =>
            {
                if (e.Data != ErrorCode.Success)
                {
                    Directory.Delete(Path.Combine(backup, "retry.txt"));
                }
            };
            api.BeginGetOneUploadCompleteEvent += refused;
            try
            {
                WithAutoTransfer(() =>
                {
                    MailItem mail = fixture.Outlook.DeliverMail("Retry me", "carol@localhost", "One file.", retry);
                    AddInFixture.WaitFor(() => ThisAddIn.CurrentRecordMailModel.UploadLastMailTime == mail.ReceivedTime);
                    Assert.Equal(File.ReadAllBytes(retry), File.ReadAllBytes(Path.Combine(backup, "retry.txt")));
                });
            }
            finally
            {
                // Unhooked even when the test fails, because the add-in and its api object outlive
                // this test.
                api.BeginGetOneUploadCompleteEvent -= refused;
            }
        }

        [Fact]
        public void AMailWhoseBackupFailedForGoodLetsTheNextMailBeBackedUp()
        {
            // A file where the backup folder belongs: the folder cannot be made, so the upload fails before its cache file is written.
            Directory.CreateDirectory(backup);
            // The folder is created first so that the recursive delete cannot fail on a missing
            // folder. This gives a known empty start before the blocking file is written.
            Directory.Delete(backup, true);
            File.WriteAllText(backup, "");
            bool failed = false;
            ILDServerApi api = (ILDServerApi)typeof(AutoTransferMail).GetProperty("ServerApi", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ThisAddIn.autoTransferMail);
            // The |= keeps failed true once any refusal is seen, even if later completions
            // succeed.
            EventHandler<AsyncEventWithDataArgs<ErrorCode>> refused = (s, e) => failed |= e.Data != ErrorCode.Success;
            api.BeginGetOneUploadCompleteEvent += refused;
            try
            {
                WithAutoTransfer(() =>
                {
                    DateTime last = ThisAddIn.CurrentRecordMailModel.UploadLastMailTime;
                    fixture.Outlook.DeliverMail("Fails", "carol@localhost", "One file.", fixture.MakeFile("lost.txt", 700));
                    AddInFixture.WaitFor(() => failed);
                    // The failed mail must not move the record forward.
                    Assert.Equal(last, ThisAddIn.CurrentRecordMailModel.UploadLastMailTime);
                    // With the blocking file gone, the folder can be created for the next mail.
                    File.Delete(backup);
                    NextSecond();
                    MailItem next = fixture.Outlook.DeliverMail("Next", "carol@localhost", "One file.", fixture.MakeFile("next.txt", 900));
                    AddInFixture.WaitFor(() => SQLiteHelper.Instance.LastRecordMail().UploadLastMailTime == next.ReceivedTime);
                    Assert.True(File.Exists(Path.Combine(backup, "next.txt")));
                });
            }
            finally
            {
                api.BeginGetOneUploadCompleteEvent -= refused;
            }
        }

        /// <summary>Mail received in the second of the last backup counts as backed up: the next one must come later.</summary>
        private static void NextSecond()
        {
            // Example: if the last record is 10:00:05.300, this waits until 10:00:06.300, so the
            // next delivered mail gets a later second.
            AddInFixture.WaitFor(() => DateTime.Now >= ThisAddIn.CurrentRecordMailModel.UploadLastMailTime.AddSeconds(1));
        }

        /// <summary>Runs the body with auto backup switched on for the signed-in user (off in the fixture).</summary>
        private static void WithAutoTransfer(System.Action body)
        {
            UserModel user = ThisAddIn.CurrentUserModel;
            // The flag is kept so the finally block can restore the fixture's setting for the
            // tests that follow.
            bool autoTransfer = user.AutoTransfer;
            user.AutoTransfer = true;
            // Waits here so that even the first mail the body delivers is received after the last
            // recorded backup.
            NextSecond();
            try
            {
                body();
            }
            finally
            {
                user.AutoTransfer = autoTransfer;
            }
        }
    }
}
