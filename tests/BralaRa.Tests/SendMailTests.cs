/*
 * Sends mails with attachments through the shared Outlook fixture and checks what the add-in's
 * ItemSend handling does with them. Compose builds an addressed mail with files attached, and Send
 * raises ItemSend. IsSent looks for the mail in Sent Items, and DownloadLinks pulls the distinct
 * download URLs from the HTML body. The tests cover uploading into a new share folder with links
 * in place of the files, sending without account info, and attachments the size range or type
 * filter leaves alone. Each test puts back the add-in state it changes in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using DBHelper.Model;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace BralaRa.Tests
{
    /// <summary>
    /// A mail sent with attachments goes through Application_ItemSend as the stand-in raises it on Send.
    /// </summary>
    [Collection("AddIn")]
    public class SendMailTests
    {
        private readonly AddInFixture fixture;

        public SendMailTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        private MailItem Compose(string subject, params string[] files)
        {
            // Every test builds its mail through the Outlook instance the fixture started, so the
            // add-in's handlers are attached to it.
            MailItem mail = (MailItem)fixture.Outlook.CreateItem(OlItemType.olMailItem);
            mail.Subject = subject;
            mail.To = "bob@localhost";
            foreach (string file in files)
            {
                // Type.Missing fills the optional COM parameters after the file path.
                mail.Attachments.Add(file, Type.Missing, Type.Missing, Type.Missing);
            }
            return mail;
        }

        private bool IsSent(MailItem mail)
        {
            return fixture.Outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail).Items.Cast<MailItem>().Contains(mail);
        }

        private static string[] DownloadLinks(MailItem mail)
        {
            // Captures the href value, in single or double quotes, that ends in "/download";
            // Distinct removes the same link when it appears more than once in the body.
            return Regex.Matches(mail.HTMLBody, "href=['\"]([^'\"]*/download)['\"]").Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToArray();
        }

        [Fact]
        public void SendUploadsTheAttachmentsIntoOneNewFolderAndMailsTheirLinks()
        {
            // Two different sizes, so each download can be matched to its own file by content.
            string a = fixture.MakeFile("plan.xlsx", 70000), b = fixture.MakeFile("notes.txt", 1200);
            MailItem mail = Compose("Two files", a, b);
            // Runs after the add-in's handler, so it sees the add-in's answer on each pass.
            List<bool> cancels = new List<bool>();
            // Records the cancel flag on each ItemSend pass, as it stands after the add-in's
            // handler has run.
            ApplicationEvents_11_ItemSendEventHandler seen = (object item, ref bool cancel) => cancels.Add(cancel);
            fixture.Outlook.ItemSend += seen;
            try
            {
                mail.Send();
                // The upload finishes after Send returns, so the test polls until the mail shows
                // up in Sent Items.
                AddInFixture.WaitFor(() => IsSent(mail));
            }
            finally
            {
                fixture.Outlook.ItemSend -= seen;
            }
            // Two passes: the first ends cancelled and the second goes through, and the mail is
            // sent only on the second.
            Assert.Equal(new[] { true, false }, cancels);
            // The user's share folder under the fixture's drive root:
            // drive/users/<user>/<ShareFolder with its slashes trimmed>.
            string share = Path.Combine(fixture.Root, "drive", "users", AddInFixture.UserName, ServerHelper.LDServerApi.ShareFolder.Trim('/'));
            // Exactly one new folder has the subject in its name, so both files went into the same
            // upload folder.
            string folder = Assert.Single(Directory.GetDirectories(share, "*Two files*"));
            Assert.Equal(File.ReadAllBytes(a), File.ReadAllBytes(Path.Combine(folder, "plan.xlsx")));
            Assert.Equal(File.ReadAllBytes(b), File.ReadAllBytes(Path.Combine(folder, "notes.txt")));

            // After the send the original files are gone from the mail and a note attachment
            // stands in their place.
            string[] names = mail.Attachments.Cast<Attachment>().Select(att => att.DisplayName).ToArray();
            Assert.DoesNotContain("plan.xlsx", names);
            Assert.DoesNotContain("notes.txt", names);
            Assert.Contains(names, n => n.Contains("please download cloud attachment in the mail"));
            string[] links = DownloadLinks(mail);
            Assert.Equal(2, links.Length);
            using (WebClient web = new WebClient())
            {
                // Links are matched by content and not by position, because the order of links in
                // the body is not fixed.
                byte[][] downloads = links.Select(web.DownloadData).ToArray();
                Assert.Contains(downloads, d => d.SequenceEqual(File.ReadAllBytes(a)));
                Assert.Contains(downloads, d => d.SequenceEqual(File.ReadAllBytes(b)));
            }
        }

        [Fact]
        public void WithoutAccountInfoTheAttachmentIsStillUploadedAndTheMailSentWithAPreviewLink()
        {
            // What a failed account request after sign-in leaves behind.
            Model.AccountJson account = ThisAddIn.CurrentAccountJson;
            // Restored in finally so later tests in the collection still have account info.
            ThisAddIn.CurrentAccountJson = null;
            try
            {
                string file = fixture.MakeFile("noaccount.txt", 900);
                MailItem mail = Compose("No account", file);
                mail.Send();
                AddInFixture.WaitFor(() => IsSent(mail));
                Assert.DoesNotContain("noaccount.txt", mail.Attachments.Cast<Attachment>().Select(att => att.DisplayName));
                // With no account info the body has a preview link instead of a download link.
                Assert.Matches("href=['\"][^'\"]*/preview['\"]", mail.HTMLBody);
                string share = Path.Combine(fixture.Root, "drive", "users", AddInFixture.UserName, ServerHelper.LDServerApi.ShareFolder.Trim('/'));
                string folder = Assert.Single(Directory.GetDirectories(share, "*No account*"));
                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(folder, "noaccount.txt")));
            }
            finally
            {
                ThisAddIn.CurrentAccountJson = account;
            }
        }

        [Fact]
        public void AttachmentsOutsideTheSizeRangeOrMatchingTheFilterStayOrdinary()
        {
            UserModel user = ThisAddIn.CurrentUserModel;
            // The user model is changed in place, so the old values are kept here and written back
            // in finally.
            bool fileType = user.FileType, fanWei = user.FanWei;
            string filter = user.FileFilter;
            double max = user.MaxAttchmentSize;
            try
            {
                user.FileType = true;
                user.FileFilter = ".exe,.txt";
                user.FanWei = true;
                // With these settings a 2*1024*1024-byte file is above the range, and readme.txt
                // matches ".txt" in the filter.
                user.MaxAttchmentSize = 1;
                MailItem kept = Compose("Kept", fixture.MakeFile("big.bin", 2 * 1024 * 1024), fixture.MakeFile("readme.txt", 100));
                kept.Send();
                // Checked at once without waiting: when no attachment qualifies, the mail is
                // already sent by the time Send returns.
                Assert.True(IsSent(kept));
                Assert.Equal(new[] { "big.bin", "readme.txt" }, kept.Attachments.Cast<Attachment>().Select(att => att.DisplayName).OrderBy(n => n));

                // small.bin at 500 bytes is inside the range and matches no filter entry, so it
                // alone is uploaded, leaving one download link.
                MailItem mixed = Compose("Mixed", fixture.MakeFile("big.bin", 2 * 1024 * 1024), fixture.MakeFile("readme.txt", 100), fixture.MakeFile("small.bin", 500));
                mixed.Send();
                AddInFixture.WaitFor(() => IsSent(mixed));
                string[] names = mixed.Attachments.Cast<Attachment>().Select(att => att.DisplayName).ToArray();
                Assert.Contains("big.bin", names);
                Assert.Contains("readme.txt", names);
                Assert.DoesNotContain("small.bin", names);
                Assert.Single(DownloadLinks(mixed));
            }
            finally
            {
                user.FileType = fileType;
                user.FileFilter = filter;
                user.FanWei = fanWei;
                user.MaxAttchmentSize = max;
            }
        }
    }
}
