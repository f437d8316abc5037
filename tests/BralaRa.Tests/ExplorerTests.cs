/*
 * Drives the add-in's drive explorer through its controls, then checks the effect on the drive's
 * storage on disk or in a mail body. The explorer fills its tree as replies arrive, so the helpers
 * find forms and tree nodes by polling with AddInFixture.WaitFor. WhileModal lets a test act
 * inside a modal dialog by running its steps from a timer tick, which fires on the message loop
 * the dialog runs. InSaveExplorer opens the explorer in folder mode and clears the static FileType
 * afterwards, so the setting does not carry over to other tests in the shared collection.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using BralaRa.Forms;
using CommonHelper.Language;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Ribbon;
using Xunit;
using Application = System.Windows.Forms.Application;
using Timer = System.Windows.Forms.Timer;

namespace BralaRa.Tests
{
    /// <summary>
    /// Compose ribbon "insert from drive" (NetButton_Click → EvritraExplorerForm, modal) and the explorer's folder
    /// actions, against the fixture's drive. Modal dialogs are driven from a timer on the UI loop they run.
    /// </summary>
    [Collection("AddIn")]
    public class ExplorerTests
    {
        /// <summary>
        /// Shared across the "AddIn" collection; it gives the root folder and the Outlook instance.
        /// </summary>
        private readonly AddInFixture fixture;

        public ExplorerTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Maps a path into the user's folder of the drive storage. For example, "Reports/q1.bin"
        /// becomes Root/drive/users/UserName/Reports/q1.bin; the explorer shows this folder as the
        /// personal space.
        /// </summary>
        private string Space(string path)
        {
            return Path.Combine(fixture.Root, "drive", "users", AddInFixture.UserName, path);
        }

        /// <summary>Clicks, and drives the modal dialog the click opens until it closes (closed on failure).</summary>
        private static void WhileModal(Action click, Action drive)
        {
            // Holds an exception from the tick so it can be rethrown after click returns, instead
            // of surfacing on the message loop.
            Exception failure = null;
            Timer timer = new Timer { Interval = 100 };
            // The tick stops the timer first, so drive runs once and is not entered again while it
            // waits.
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                try
                {
                    drive();
                    // Waiting until no modal form is open keeps the tick inside the dialog's loop
                    // until the dialog has closed.
                    AddInFixture.WaitFor(() => !Application.OpenForms.OfType<Form>().Any(f => f.Modal));
                }
                catch (Exception ex)
                {
                    failure = ex;
                    // On failure every modal form is closed, so the blocked click returns and the
                    // error is reported instead of the test hanging.
                    foreach (Form form in Application.OpenForms.OfType<Form>().Where(f => f.Modal).ToList()) form.Close();
                }
            };
            timer.Start();
            // click blocks while the modal dialog runs, and the tick runs inside that loop.
            click();
            timer.Dispose();
            if (failure != null) throw new Exception("while the dialog was open", failure);
        }

        private static T Open<T>(Func<T, bool> which = null) where T : Form
        {
            // Waits for a form of type T that matches the filter, then returns the last one listed
            // in OpenForms.
            AddInFixture.WaitFor(() => Application.OpenForms.OfType<T>().Any(which ?? (f => true)));
            return Application.OpenForms.OfType<T>().Last(which ?? (f => true));
        }

        private static TreeNode Expand(TreeNode node, string child)
        {
            // Children arrive asynchronously, so the helper waits for the named child before
            // taking it, and expands it so its own level can load.
            AddInFixture.WaitFor(() => node.Nodes.Cast<TreeNode>().Any(n => n.Text == child));
            TreeNode found = node.Nodes.Cast<TreeNode>().First(n => n.Text == child);
            found.Expand();
            return found;
        }

        [Fact]
        public void InsertFromDrivePutsTheChosenFilesDownloadLinkInTheBody()
        {
            // The file is written straight into storage and then found through the explorer.
            Directory.CreateDirectory(Space("Reports"));
            byte[] bytes = File.ReadAllBytes(fixture.MakeFile("q1.bin", 3000));
            File.WriteAllBytes(Space("Reports/q1.bin"), bytes);
            MailItem mail = (MailItem)fixture.Outlook.CreateItem(OlItemType.olMailItem);
            mail.Display(false);
            WhileModal(() => RibbonButton("NetButton").PerformClick(), () =>
            {
                EvritraExplorerForm form = Open<EvritraExplorerForm>();
                TreeView tree = (TreeView)form.Controls["MultiExplorerTreeView"];
                // Nodes[0] is the root, and its personal space child carries the localized name,
                // so the lookup uses the same string table.
                TreeNode reports = Expand(Expand(tree.Nodes[0], LanguageManager.GetString(LD_STRING_TABLE.IDS_PRIVATE_SPACE)), "Reports");
                AddInFixture.WaitFor(() => reports.Nodes.Cast<TreeNode>().Any(n => n.Text == "q1.bin"));
                tree.SelectedNode = reports.Nodes.Cast<TreeNode>().First(n => n.Text == "q1.bin");
                // Selecting the file enables OK.
                Assert.True(form.Controls["OKButton"].Enabled);
                AddInFixture.Click(form.Controls["OKButton"]);
            });

            // The inserted link is a /s/hex-id/download URL, and downloading it must return the
            // original bytes.
            string link = Regex.Match(mail.HTMLBody, "http://[^\"']*/s/[0-9a-f]+/download").Value;
            Assert.Equal(bytes, new WebClient().DownloadData(link));
            // Discarding the inspector leaves no compose window for later tests to find by its
            // title.
            mail.GetInspector.Close(OlInspectorClose.olDiscard);
        }

        /// <summary>
        /// Runs the body on the explorer as the read ribbon opens it (folders only), where New folder and rename are
        /// offered, with its tree and the loaded Personal space node; the explorer is closed after.
        /// </summary>
        private static void InSaveExplorer(Action<EvritraExplorerForm, TreeView, TreeNode> body)
        {
            // FileType is static, so it is set before the form is built and cleared in finally.
            EvritraExplorerForm.FileType = "dir";
            EvritraExplorerForm form = new EvritraExplorerForm { IsMultSelected = false, IsOpen = false };
            form.Show();
            try
            {
                TreeView tree = (TreeView)form.Controls["ExplorerTreeView"];
                TreeNode self = Expand(tree.Nodes[0], LanguageManager.GetString(LD_STRING_TABLE.IDS_PRIVATE_SPACE));
                // Waits until the personal space has no children or its first child has a Tag,
                // which this helper treats as the sign that its listing has loaded.
                AddInFixture.WaitFor(() => self.Nodes.Count == 0 || self.Nodes[0].Tag != null);
                body(form, tree, self);
            }
            finally
            {
                form.Close();
                EvritraExplorerForm.FileType = "";
            }
        }

        /// <summary>A sub-folder whose name is also part of its parent's: only its own name changes.</summary>
        [Fact]
        public void NewFolderAndRenameInTheExplorerShowOnTheDrive()
        {
            // "Team Plans" contains "Plans", so a rename that replaced that text anywhere in the
            // path would also change the parent.
            Directory.CreateDirectory(Space("Team Plans"));
            InSaveExplorer((form, tree, self) =>
            {
                tree.SelectedNode = Expand(self, "Team Plans");
                WhileModal(() => AddInFixture.Click(form.Controls["CreateFolderButton"]), () =>
                {
                    NewFolderForm dialog = Open<NewFolderForm>();
                    dialog.NewFolderNameTB.Text = "Plans";
                    AddInFixture.Click(dialog.Controls["NewFolderButton"]);
                });
                Assert.True(Directory.Exists(Space("Team Plans/Plans")));
                // The new folder becomes the selected node once the tree shows it.
                AddInFixture.WaitFor(() => tree.SelectedNode != null && tree.SelectedNode.Text == "Plans");

                TreeNode plans = tree.SelectedNode;
                // BeginEdit places an edit TextBox inside the tree, which is found among the
                // tree's descendants and filled; EndEdit(false) commits the edit rather than
                // cancelling it.
                plans.BeginEdit();
                Controls(tree).OfType<TextBox>().First().Text = "Plans 2026";
                plans.EndEdit(false);
                AddInFixture.WaitFor(() => Directory.Exists(Space("Team Plans/Plans 2026")));
                // The old path is gone, so the folder was renamed, not copied.
                Assert.False(Directory.Exists(Space("Team Plans/Plans")));
            });
        }

        /// <summary>
        /// New folder on a folder never opened: opening it to show the new folder loads it a second time, and the new
        /// folder is still selected after that second load.
        /// </summary>
        [Fact]
        public void AFolderMadeInAFolderNotYetOpenedStaysSelected()
        {
            Directory.CreateDirectory(Space("Unopened"));
            InSaveExplorer((form, tree, self) =>
            {
                // The folder is listed but not expanded, so its children have not been loaded yet.
                AddInFixture.WaitFor(() => self.Nodes.Cast<TreeNode>().Any(n => n.Text == "Unopened"));
                TreeNode unopened = self.Nodes.Cast<TreeNode>().First(n => n.Text == "Unopened");
                tree.SelectedNode = unopened;
                TreeNode firstLoad = null;
                // On this node's first expand, records the Ren node present then. A later node
                // named Ren that is a different object shows that a second load happened.
                tree.BeforeExpand += (s, e) => firstLoad = e.Node == unopened ? unopened.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == "Ren") : firstLoad;
                WhileModal(() => AddInFixture.Click(form.Controls["CreateFolderButton"]), () =>
                {
                    NewFolderForm dialog = Open<NewFolderForm>();
                    dialog.NewFolderNameTB.Text = "Ren";
                    AddInFixture.Click(dialog.Controls["NewFolderButton"]);
                });
                AddInFixture.WaitFor(() => firstLoad != null && unopened.Nodes.Cast<TreeNode>().Any(n => n.Text == "Ren" && n != firstLoad));
                // The selection must survive that second load.
                Assert.Equal("Ren", tree.SelectedNode?.Text);
            });
        }

        /// <summary>A name that exists is refused with a message; the corrected name is made where the form was opened.</summary>
        [Fact]
        public void ASecondNewFolderTryIsMadeInTheSelectedFolder()
        {
            Directory.CreateDirectory(Space("MailSaves"));
            InSaveExplorer((form, tree, self) =>
            {
                // The personal space itself is selected, and that is where the corrected name must
                // end up.
                tree.SelectedNode = self;
                WhileModal(() => AddInFixture.Click(form.Controls["CreateFolderButton"]), () =>
                {
                    NewFolderForm dialog = Open<NewFolderForm>();
                    dialog.NewFolderNameTB.Text = "MailSaves";
                    AddInFixture.Click(dialog.Controls["NewFolderButton"]);
                    // The duplicate name raises a message box, found by its type name; its result
                    // is set through Invoke so the change runs on the box's own thread.
                    Form box = Open<Form>(f => f.GetType().Name == "MessageBoxForm");
                    box.Invoke((System.Action)(() => box.DialogResult = DialogResult.OK));
                    // The new-folder dialog stays open after the refusal, so a second name can be
                    // typed.
                    dialog.NewFolderNameTB.Text = "Reports2";
                    AddInFixture.Click(dialog.Controls["NewFolderButton"]);
                });
                // The folder is made at the top of the personal space, where the dialog was
                // opened, not inside MailSaves.
                Assert.True(Directory.Exists(Space("Reports2")));
            });
        }

        /// <summary>With English chosen for the add-in and another regional format, the explorer's prompts are English.</summary>
        [Fact]
        public void ExplorerPromptsFollowTheAddInsLanguageNotTheRegionalFormat()
        {
            // Saves the add-in language and both thread cultures so that finally can restore them
            // for later tests.
            CultureInfo language = LanguageManager.GetCultureInfo(), ui = Thread.CurrentThread.CurrentUICulture, format = Thread.CurrentThread.CurrentCulture;
            LanguageManager.SetLanguage(new CultureInfo("en-US"));
            // The formatting culture differs from the chosen language, which is what this test
            // keeps apart.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                InSaveExplorer((form, tree, self) =>
                {
                    // The root node is selected, and the expected English prompt says it has no
                    // upload rights.
                    tree.SelectedNode = tree.Nodes[0];
                    Assert.Equal("The currently selected folder does not have upload rights", form.Controls["labelPrompt"].Text);
                });
            }
            finally
            {
                LanguageManager.SetLanguage(language);
                Thread.CurrentThread.CurrentUICulture = ui;
                Thread.CurrentThread.CurrentCulture = format;
            }
        }

        /// <summary>The button the compose window shows for the compose ribbon's control of that name.</summary>
        private static Button RibbonButton(string name)
        {
            // Finds the ribbon item by Name across every tab and group to read its Label, then
            // takes the button with that text in the last window whose title ends with " -
            // Message".
            string label = ((RibbonButton)Globals.Ribbons.EvritraMailRibbon.Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Items).First(i => i.Name == name)).Label;
            Form window = Application.OpenForms.Cast<Form>().Last(f => f.Text.EndsWith(" - Message"));
            return Controls(window).OfType<Button>().First(b => b.Text == label);
        }

        private static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            // Walks the controls depth first, each control followed by all of its descendants.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }
    }
}
