/*
 * Tests the read-mail ribbon's save-to-drive action on mails delivered into the fixture's Outlook.
 * A timer-driven helper answers the drive folder dialog once it appears, and the ribbon button is
 * clicked by reflection. Each test waits until the ribbon's AwaitButton hides, then compares the
 * bytes on disk. The cancel test sends LDServerApi through a slow relay so the upload can be
 * caught partway, then restores the direct address and saves again.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using BralaRa.Forms;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace BralaRa.Tests
{
    [Collection("AddIn")]
    public class ReadMailRibbonTests
    {
        private readonly AddInFixture fixture;

        public ReadMailRibbonTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void SavesTheAttachmentsOfAReceivedMailIntoTheChosenDriveFolder()
        {
            // The storage folder on disk that the explorer shows as "/Received".
            string folder = Path.Combine(fixture.Root, "drive", "users", AddInFixture.UserName, "Received");
            Directory.CreateDirectory(folder);
            string plan = fixture.MakeFile("plan.txt", 3000), photo = fixture.MakeFile("photo.bin", 70000);
            MailItem mail = fixture.Outlook.DeliverMail("Two files", "bob@localhost", "See attached.", plan, photo);
            mail.Display(false);
            EvritraReadMailRibbon ribbon = Globals.Ribbons.EvritraReadMailRibbon;

            // ChooseDriveFolder only arms a timer, so it has to come before the click that opens
            // the dialog.
            ChooseDriveFolder("/Received");
            Click(ribbon.SaveToSkyDrive);
            // The save is over once AwaitButton hides.
            AddInFixture.WaitFor(() => !ribbon.AwaitButton.Visible);

            Assert.Equal(File.ReadAllBytes(plan), File.ReadAllBytes(Path.Combine(folder, "plan.txt")));
            Assert.Equal(File.ReadAllBytes(photo), File.ReadAllBytes(Path.Combine(folder, "photo.bin")));
            // No progress window is left open.
            Assert.DoesNotContain(System.Windows.Forms.Application.OpenForms.Cast<Form>(), f => f is MelbeNex.EvritraAwaitForm);
            mail.GetInspector.Close(OlInspectorClose.olDiscard);
        }

        /// <summary>Cancel all while a big attachment goes through a slow relay stops its upload; saving again works.</summary>
        [Fact]
        public void CancelAllStopsTheUploadAndTheNextSaveStoresTheAttachments()
        {
            string drive = Path.Combine(fixture.Root, "drive"), first = Path.Combine(drive, "users", AddInFixture.UserName, "Cancelled"), second = Path.Combine(drive, "users", AddInFixture.UserName, "Again");
            Directory.CreateDirectory(first);
            Directory.CreateDirectory(second);
            // The big attachment keeps the upload going through the slow relay long enough to
            // cancel it partway.
            string film = fixture.MakeFile("film.bin", 12000002), note = fixture.MakeFile("note.txt", 2000);
            MailItem mail = fixture.Outlook.DeliverMail("Cancel, then save again", "bob@localhost", "See attached.", film, note);
            mail.Display(false);
            EvritraReadMailRibbon ribbon = Globals.Ribbons.EvritraReadMailRibbon;
            // Notes the files already in uploads so that received() counts only bytes from this
            // test.
            string[] parts = Directory.GetFiles(Path.Combine(drive, "uploads"));
            Func<long> received = () => Directory.GetFiles(Path.Combine(drive, "uploads")).Except(parts).Sum(f => new FileInfo(f).Length);
            TcpListener relay = ComposeUploadTests.SlowRelay(new Uri(fixture.Drive.Url).Port);
            // Requests now go through the relay, which forwards them to the drive's port.
            ServerHelper.LDServerApi.HOST = "http://127.0.0.1:" + ((IPEndPoint)relay.LocalEndpoint).Port + "/";
            try
            {
                ChooseDriveFolder("/Cancelled");
                Click(ribbon.SaveToSkyDrive);
                // Cancels only after some bytes have arrived, so the upload was really under way.
                AddInFixture.WaitFor(() => received() > 0);
                CancelAll();
                // Waits until the uploads folder stops growing over a one-second window.
                AddInFixture.WaitFor(() => { long before = received(); System.Threading.Thread.Sleep(1000); return received() == before; });
            }
            finally
            {
                // The direct address comes back even if the cancel steps fail.
                ServerHelper.LDServerApi.HOST = fixture.Drive.Url;
                relay.Stop();
            }
            // The cancelled file never reached its folder.
            Assert.False(File.Exists(Path.Combine(first, "film.bin")));

            ChooseDriveFolder("/Again");
            Click(ribbon.SaveToSkyDrive);
            try
            {
                AddInFixture.WaitFor(() => File.Exists(Path.Combine(second, "note.txt")) && !ribbon.AwaitButton.Visible);
                // The second save stores the whole big file.
                Assert.Equal(File.ReadAllBytes(film), File.ReadAllBytes(Path.Combine(second, "film.bin")));
                // The big file leaves the drive again, so the account's quota holds the other tests' uploads.
                File.Delete(Path.Combine(second, "film.bin"));
            }
            finally
            {
                // A run still going would hold the next test with its closing notice.
                if (ribbon.AwaitButton.Visible)
                {
                    CancelAll();
                }
                mail.GetInspector.Close(OlInspectorClose.olDiscard);
            }
        }

        /// <summary>Presses Cancel all on the progress window and confirms.</summary>
        private static void CancelAll()
        {
            ComposeUploadTests.Answer(null);
            // Single requires exactly one progress window to be open.
            AddInFixture.Click(ComposeUploadTests.Find(System.Windows.Forms.Application.OpenForms.OfType<MelbeNex.EvritraAwaitForm>().Single(), "Cancel all"));
        }

        /// <summary>Raises the button's Click as the stand-in's ribbon bar does.</summary>
        private static void Click(Microsoft.Office.Tools.Ribbon.RibbonButton button)
        {
            // PerformClick is a non-public instance method, so it is called through reflection.
            button.GetType().GetMethod("PerformClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, null);
        }

        /// <summary>When the drive folder dialog opens: opens the personal space, selects the folder and presses OK.</summary>
        private static void ChooseDriveFolder(string path)
        {
            // Polls every 100 ms: until the explorer is open and the path's node exists, it
            // expands the last child of the root and tries again.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                EvritraExplorerForm form = System.Windows.Forms.Application.OpenForms.OfType<EvritraExplorerForm>().FirstOrDefault();
                if (form == null)
                {
                    return;
                }
                TreeView tree = (TreeView)Field(form, "ExplorerTreeView");
                // Find with searchAllChildren matches on the node's Name key, so nodes must be
                // keyed by their drive path, such as "/Received".
                TreeNode node = tree.Nodes.Find(path, true).FirstOrDefault();
                if (node == null)
                {
                    tree.Nodes[0].Nodes.Cast<TreeNode>().Last().Expand();
                    return;
                }
                // Disposing the timer stops further ticks, so the dialog is answered only once.
                timer.Dispose();
                tree.SelectedNode = node;
                AddInFixture.Click((Control)Field(form, "OKButton"));
            };
            timer.Start();
        }

        private static object Field(object owner, string name)
        {
            // Reads a non-public instance field, because the form's tree and button are reached by
            // field name here.
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }
    }
}
