using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using BralaRa.NetControls.Contols;
using MelbeNex;
using Microsoft.Office.Interop.Outlook;
using Xunit;
using Application = System.Windows.Forms.Application;
using Timer = System.Windows.Forms.Timer;

namespace BralaRa.Tests
{
    /// <summary>
    /// Compose ribbon "Upload Local Files" (EvritraMailRibbon.SaveToSkyDrive_Click), clicked in the stand-in compose window;
    /// its file dialog is answered through the dialog's own file name box and Open button.
    /// </summary>
    [Collection("AddIn")]
    public class ComposeUploadTests
    {
        private readonly AddInFixture fixture;

        public ComposeUploadTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void TwoPickedFilesGoToTheMailsFolderAndBecomeLinksThatDownload()
        {
            string a = fixture.MakeFile("plan.txt", 3000), b = fixture.MakeFile("photo.jpg", 70000);
            MailItem mail = (MailItem)fixture.Outlook.CreateItem(OlItemType.olMailItem);
            mail.Subject = "Compose upload";
            mail.Display(false);

            ClickUpload(mail, a, b);
            Assert.Single(Application.OpenForms.OfType<EvritraAwaitForm>());
            AddInFixture.WaitFor(() => Links(mail).Length == 2 && !Application.OpenForms.OfType<EvritraAwaitForm>().Any());

            string folder = Path.Combine(fixture.Root, "drive", "users", AddInFixture.UserName) + Globals.Ribbons.EvritraMailRibbon.ShareFolder;
            Assert.Equal(File.ReadAllBytes(a), File.ReadAllBytes(Path.Combine(folder, "plan.txt")));
            Assert.Equal(File.ReadAllBytes(b), File.ReadAllBytes(Path.Combine(folder, "photo.jpg")));
            using (WebClient web = new WebClient())
            {
                byte[][] downloads = Links(mail).Select(web.DownloadData).ToArray();
                Assert.Contains(downloads, d => d.SequenceEqual(File.ReadAllBytes(a)));
                Assert.Contains(downloads, d => d.SequenceEqual(File.ReadAllBytes(b)));
            }
            mail.GetInspector.Close(OlInspectorClose.olDiscard);
        }

        [Fact]
        public void CancellingOneFileOrAllStopsTheirUploadsAndLeavesTheOthers()
        {
            string big1 = fixture.MakeFile("big1.bin", 12000000), big2 = fixture.MakeFile("big2.bin", 12000001), small = fixture.MakeFile("small.txt", 2000);
            ThroughSlowRelay("Compose cancel", mail =>
            {
                CancelWhileUploading(mail, "big1.bin", big1, small);
                Assert.Single(Links(mail));

                string[] parts = Directory.GetFiles(Path.Combine(fixture.Root, "drive", "uploads"));
                ClickUpload(mail, big2);
                EvritraAwaitForm progress = Application.OpenForms.OfType<EvritraAwaitForm>().Single();
                AddInFixture.WaitFor(() => Receiving(parts));
                Answer(null);
                AddInFixture.Click(Find(progress, "Cancel all"));
                AddInFixture.WaitFor(() => progress.IsDisposed);
                AddInFixture.WaitFor(Stopped);

                string folder = Path.Combine(fixture.Root, "drive", "users", AddInFixture.UserName) + Globals.Ribbons.EvritraMailRibbon.ShareFolder;
                Assert.Equal(new[] { "small.txt" }, Directory.GetFiles(folder).Select(Path.GetFileName));
                Assert.Single(Links(mail));
            });
        }

        /// <summary>A file of the chunk size or more is sent in chunks; cancelling it leaves the other file's completion to be handled.</summary>
        [Fact]
        public void CancellingAChunkedUploadLeavesTheOtherFileToFinish()
        {
            string chunked = fixture.MakeFile("chunked.bin", 25165824), other = fixture.MakeFile("other.bin", 7000000);
            ThroughSlowRelay("Compose chunked cancel", mail =>
            {
                CancelWhileUploading(mail, "chunked.bin", chunked, other);
                Assert.Single(Links(mail));
            });
        }

        /// <summary>A second upload from the same mail shows the overall progress of its own files, not of both uploads.</summary>
        [Fact]
        public void ASecondUploadShowsOnlyItsOwnOverallProgress()
        {
            string first = fixture.MakeFile("first.txt", 3000000), second = fixture.MakeFile("second.bin", 12000002);
            ThroughSlowRelay("Compose second upload", mail =>
            {
                ClickUpload(mail, first);
                AddInFixture.WaitFor(() => Links(mail).Length == 1 && !Application.OpenForms.OfType<EvritraAwaitForm>().Any());

                ClickUpload(mail, second);
                EvritraAwaitForm progress = Application.OpenForms.OfType<EvritraAwaitForm>().Single();
                ListViewItemEx row = null;
                AddInFixture.WaitFor(() => (row = Row(progress, "second.bin")) != null && row.ProgressValue > 0);
                Thread.Sleep(100);
                Application.DoEvents();
                Assert.InRange(((ProgressBarEx)progress.Controls.Find("MainProgressBar", true).Single()).Value, 0, row.ProgressValue);
                AddInFixture.WaitFor(() => Links(mail).Length == 2 && progress.IsDisposed);
            });
        }

        /// <summary>A file of the chunk size that another program holds open for reading is uploaded all the same.</summary>
        [Fact]
        public void AChunkedFileAnotherProgramHoldsOpenIsUploaded()
        {
            string held = fixture.MakeFile("held.bin", 25165824);
            MailItem mail = (MailItem)fixture.Outlook.CreateItem(OlItemType.olMailItem);
            mail.Subject = "Compose held file";
            mail.Display(false);
            using (new FileStream(held, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                ClickUpload(mail, held);
                AddInFixture.WaitFor(() => Links(mail).Length == 1 && !Application.OpenForms.OfType<EvritraAwaitForm>().Any());
            }
            string stored = Path.Combine(fixture.Root, "drive", "users", AddInFixture.UserName) + Globals.Ribbons.EvritraMailRibbon.ShareFolder + "/held.bin";
            Assert.Equal(File.ReadAllBytes(held), File.ReadAllBytes(stored));
            // The big file leaves the drive again, so the account's quota holds the other tests' uploads.
            File.Delete(stored);
            mail.GetInspector.Close(OlInspectorClose.olDiscard);
        }

        /// <summary>Runs the body on a new compose window while the add-in reaches the drive through the slow relay.</summary>
        private void ThroughSlowRelay(string subject, Action<MailItem> body)
        {
            TcpListener relay = SlowRelay(new Uri(fixture.Drive.Url).Port);
            ServerHelper.LDServerApi.HOST = "http://127.0.0.1:" + ((IPEndPoint)relay.LocalEndpoint).Port + "/";
            MailItem mail = (MailItem)fixture.Outlook.CreateItem(OlItemType.olMailItem);
            try
            {
                mail.Subject = subject;
                mail.Display(false);
                body(mail);
            }
            finally
            {
                ServerHelper.LDServerApi.HOST = fixture.Drive.Url;
                relay.Stop();
                mail.GetInspector.Close(OlInspectorClose.olDiscard);
            }
        }

        /// <summary>Uploads the files, presses × on one row once the drive receives bytes, and waits until the form has closed and no upload grows.</summary>
        private void CancelWhileUploading(MailItem mail, string cancelled, params string[] paths)
        {
            string[] parts = Directory.GetFiles(Path.Combine(fixture.Root, "drive", "uploads"));
            ClickUpload(mail, paths);
            EvritraAwaitForm progress = Application.OpenForms.OfType<EvritraAwaitForm>().Single();
            AddInFixture.WaitFor(() => Receiving(parts));
            AddInFixture.Click(Find(Row(progress, cancelled), "\u00d7"));
            AddInFixture.WaitFor(() => progress.IsDisposed);
            AddInFixture.WaitFor(Stopped);
        }

        /// <summary>No upload grows on the drive any more (what was under way when it was cancelled has come in).</summary>
        private bool Stopped()
        {
            Func<long> received = () => Directory.GetFiles(Path.Combine(fixture.Root, "drive", "uploads")).Sum(f => new FileInfo(f).Length);
            long before = received();
            Thread.Sleep(500);
            return received() == before;
        }

        /// <summary>The drive has the first bytes of an upload (other than the earlier ones) that is not complete yet.</summary>
        private bool Receiving(string[] earlier)
        {
            return Directory.GetFiles(Path.Combine(fixture.Root, "drive", "uploads")).Except(earlier).Any(f => new FileInfo(f).Length > 0);
        }

        /// <summary>Clicks the compose window's ribbon button; the dialog it opens is answered with the paths.</summary>
        private static void ClickUpload(MailItem mail, params string[] paths)
        {
            Form window = Application.OpenForms.Cast<Form>().Last(f => f.Text.StartsWith(mail.Subject));
            Answer(string.Join(" ", paths.Select(p => "\"" + p + "\"")));
            AddInFixture.Click(Find(window, "Upload Local Files"));
        }

        /// <summary>The next modal dialog gets the text in its focused box (unless null) and is closed with its default button.</summary>
        internal static void Answer(string text)
        {
            Timer answer = new Timer { Interval = 100 };
            answer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (dialog == null) return;
                answer.Dispose();
                if (text != null) dialog.ActiveControl.Text = text;
                ((Button)dialog.AcceptButton).PerformClick();
            };
            answer.Start();
        }

        private static ListViewItemEx Row(Control parent, string fileName)
        {
            return parent.Controls.OfType<ListViewItemEx>().FirstOrDefault(r => r.FileName == fileName)
                ?? parent.Controls.Cast<Control>().Select(c => Row(c, fileName)).FirstOrDefault(r => r != null);
        }

        /// <summary>A loopback relay to the drive that passes requests on at about 4 MB/s, so big uploads stay in flight a while.</summary>
        internal static TcpListener SlowRelay(int drivePort)
        {
            TcpListener relay = new TcpListener(IPAddress.Loopback, 0);
            relay.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = relay.AcceptTcpClient(), drive = new TcpClient("127.0.0.1", drivePort);
                        Pump(client.GetStream(), drive.GetStream(), 16);
                        Pump(drive.GetStream(), client.GetStream(), 0);
                    }
                }
                catch (Exception)
                {
                    // the relay was stopped
                }
            }) { IsBackground = true }.Start();
            return relay;
        }

        private static void Pump(Stream from, Stream to, int pause)
        {
            new Thread(() =>
            {
                byte[] buffer = new byte[65536];
                try
                {
                    for (int read; (read = from.Read(buffer, 0, buffer.Length)) > 0; Thread.Sleep(pause)) to.Write(buffer, 0, read);
                }
                catch (Exception)
                {
                    // one side closed the connection
                }
                to.Close();
            }) { IsBackground = true }.Start();
        }

        internal static Button Find(Control parent, string text)
        {
            return parent.Controls.OfType<Button>().FirstOrDefault(c => c.Text == text)
                ?? parent.Controls.Cast<Control>().Select(c => Find(c, text)).FirstOrDefault(c => c != null);
        }

        private static string[] Links(MailItem mail)
        {
            return Regex.Matches(mail.HTMLBody, @"http://[^'""]+/s/\w+/download").Cast<Match>().Select(m => m.Value).Distinct().ToArray();
        }
    }
}
