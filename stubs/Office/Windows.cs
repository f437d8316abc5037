// Stand-in for Outlook's windows: plain WinForms explorer, compose and read windows that host the add-in's ribbon buttons
// (by RibbonType), so a person can act. Changes made on other threads reach the windows through BeginInvoke.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>The buttons of every ribbon of one RibbonType; they follow Label/Visible/Enabled/Image and raise Click.</summary>
    internal sealed class RibbonBar : FlowLayoutPanel
    {
        private readonly Dictionary<RibbonButtonImpl, Button> buttons = new Dictionary<RibbonButtonImpl, Button>();
        private readonly ToolTip tips = new ToolTip();

        internal RibbonBar(OutlookApplication app, string ribbonType)
        {
            Dock = DockStyle.Top;
            AutoSize = true;
            BackColor = SystemColors.ControlLight;
            foreach (RibbonBase ribbon in app.Ribbons(ribbonType))
            {
                // All of a ribbon's tabs are flattened into one row of group labels and buttons.
                // Outlook shows each custom tab under its own label, puts tabs with an Office
                // ControlId into built-in tabs, and also draws controls other than buttons. All of
                // that is ignored here.
                foreach (RibbonGroup group in ribbon.Tabs.SelectMany(t => t.Groups))
                {
                    Controls.Add(new Label { Text = group.Label, AutoSize = true, Margin = new Padding(6, 12, 0, 0) });
                    foreach (RibbonButtonImpl button in group.Items.OfType<RibbonButtonImpl>())
                    {
                        Button control = new Button { AutoSize = true, TextImageRelation = TextImageRelation.ImageAboveText };
                        control.Click += (s, e) => button.PerformClick();
                        buttons[button] = control;
                        Controls.Add(control);
                        Show(button);
                        button.Changed += ButtonChanged;
                    }
                }
            }
        }

        private void ButtonChanged(object sender, EventArgs e)
        {
            RibbonButtonImpl button = (RibbonButtonImpl)sender;
            try
            {
                // A change raised on any thread is passed to this window's thread. Outlook
                // supports its object model only on its main thread, so add-in code that sets
                // button properties from a worker thread works here but is unsupported in Outlook.
                if (InvokeRequired) BeginInvoke((Action)(() => Show(button))); else Show(button);
            }
            catch (InvalidOperationException)
            {
                // the window is closing
            }
        }

        private void Show(RibbonButtonImpl button)
        {
            if (IsDisposed) return;
            Button control = buttons[button];
            control.Text = button.Label;
            control.Visible = button.Visible;
            control.Enabled = button.Enabled;
            tips.SetToolTip(control, button.ScreenTip);
            Image old = control.Image;
            int side = button.ControlSize == Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge ? 32 : 16;
            try
            {
                control.Image = button.ShowImage && button.Image != null ? new Bitmap(button.Image, side, side) : null;
            }
            catch (InvalidOperationException)
            {
                // the add-in is drawing on the image right now; the next change shows it
                control.Image = old;
                return;
            }
            if (old != null && old != control.Image) old.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            foreach (RibbonButtonImpl button in buttons.Keys) button.Changed -= ButtonChanged;
            if (disposing) tips.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Main window: explorer ribbons, New mail, Receive mail from files, the folders and their mails, Quit.</summary>
    internal sealed class ExplorerWindow : Form
    {
        private readonly OutlookApplication app;
        private readonly ListBox folders = new ListBox { Dock = DockStyle.Left, Width = 130 };
        private readonly ListView mails = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false };
        private readonly TextBox from = new TextBox { Text = "sender@example.com", Width = 160 };

        internal ExplorerWindow(OutlookApplication app)
        {
            this.app = app;
            Text = "Outlook (stand-in)";
            Size = new Size(900, 560);
            foreach (string column in new[] { "Subject", "From", "To", "Time", "Attachments" }) mails.Columns.Add(column, column == "Subject" ? 300 : 140);
            SessionImpl session = (SessionImpl)app.Session;
            folders.Items.AddRange(session.All.Cast<object>().ToArray());
            folders.DisplayMember = "Name";
            folders.SelectedIndexChanged += (s, e) => RefreshMails();
            mails.DoubleClick += (s, e) => OpenSelected();
            FlowLayoutPanel actions = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            actions.Controls.AddRange(new Control[]
            {
                MakeButton("New mail", () => ((MailItem)app.CreateItem(OlItemType.olMailItem)).Display(false)),
                MakeButton("Receive mail from files", ReceiveFromFiles),
                new Label { Text = "From:", AutoSize = true, Margin = new Padding(6, 8, 0, 0) },
                from,
                MakeButton("Open", OpenSelected),
                MakeButton("Quit", app.Quit)
            });
            Controls.Add(mails);
            Controls.Add(folders);
            Controls.Add(actions);
            app.FoldersChanged += FoldersChanged;
        }

        /// <summary>The ribbons exist once the add-in is loaded, i.e. when the window is first shown.</summary>
        protected override void OnLoad(EventArgs e)
        {
            Controls.Add(new RibbonBar(app, "Microsoft.Outlook.Explorer"));
            folders.SelectedIndex = 0;
            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            app.FoldersChanged -= FoldersChanged;
            base.OnFormClosed(e);
        }

        private void FoldersChanged(object sender, EventArgs e)
        {
            if (!IsHandleCreated || IsDisposed) return;
            try
            {
                if (InvokeRequired) BeginInvoke((Action)RefreshMails); else RefreshMails();
            }
            catch (InvalidOperationException)
            {
                // closing
            }
        }

        private void RefreshMails()
        {
            FolderImpl folder = folders.SelectedItem as FolderImpl;
            if (folder == null) return;
            mails.BeginUpdate();
            mails.Items.Clear();
            foreach (MailItemImpl mail in folder.Snapshot())
            {
                DateTime time = mail.IsSent ? mail.ReceivedTime : mail.CreationTime;
                mails.Items.Add(new ListViewItem(new[] { mail.Subject ?? "", mail.SenderEmailAddress ?? "", mail.To ?? "", time.ToString("g"), mail.Attachments.Count.ToString() }) { Tag = mail });
            }
            mails.EndUpdate();
        }

        private void OpenSelected()
        {
            if (mails.SelectedItems.Count == 1) ((MailItem)mails.SelectedItems[0].Tag).Display(false);
        }

        private void ReceiveFromFiles()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Multiselect = true, Title = "Files for the new mail" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                string names = string.Join(", ", dialog.FileNames.Select(Path.GetFileName));
                app.DeliverMail("Files: " + names, from.Text, "Attached: " + names, dialog.FileNames);
            }
        }

        internal static Button MakeButton(string text, Action click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => click();
            return button;
        }
    }

    /// <summary>Compose window (To, Subject, body, attachments, Attach, Save, Send) or read window (Reply, Reply all, Forward, Save attachment).</summary>
    internal sealed class MailWindow : Form
    {
        private readonly MailItemImpl item;
        private readonly bool compose;
        private readonly TextBox to = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox subject = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox body = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = true };
        private readonly ListBox attachments = new ListBox { Dock = DockStyle.Bottom, Height = 90 };
        private bool updating;

        internal MailWindow(OutlookApplication app, InspectorImpl inspector, string ribbonType)
        {
            item = inspector.Item;
            compose = ribbonType == "Microsoft.Outlook.Mail.Compose";
            Size = new Size(760, 560);
            TableLayoutPanel fields = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70));
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            if (!compose) AddField(fields, "From:", new TextBox { Dock = DockStyle.Fill, ReadOnly = true, Text = item.SenderEmailAddress ?? "" });
            AddField(fields, "To:", to);
            AddField(fields, "Subject:", subject);
            FlowLayoutPanel actions = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            if (compose)
            {
                actions.Controls.AddRange(new Control[] { ExplorerWindow.MakeButton("Send", item.Send), ExplorerWindow.MakeButton("Save", item.Save), ExplorerWindow.MakeButton("Attach…", Attach) });
                to.TextChanged += (s, e) => { if (!updating) item.To = to.Text; };
                subject.TextChanged += (s, e) => { if (!updating) item.Subject = subject.Text; };
                // The body box edits HTMLBody as raw text, markup included, while Outlook's
                // compose window shows and edits the rendered message.
                body.TextChanged += (s, e) => { if (!updating) item.HTMLBody = body.Text; };
            }
            else
            {
                to.ReadOnly = subject.ReadOnly = body.ReadOnly = true;
                actions.Controls.AddRange(new Control[]
                {
                    ExplorerWindow.MakeButton("Reply", () => Respond(item.Reply())),
                    ExplorerWindow.MakeButton("Reply all", () => Respond(item.ReplyAll())),
                    ExplorerWindow.MakeButton("Forward", () => Respond(item.Forward())),
                    ExplorerWindow.MakeButton("Save attachment…", SaveAttachment)
                });
            }
            Controls.Add(body);
            Controls.Add(attachments);
            Controls.Add(actions);
            Controls.Add(fields);
            Controls.Add(new RibbonBar(app, ribbonType));
            RefreshFromItem();
            item.Changed += ItemChanged;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            item.Changed -= ItemChanged;
            base.OnFormClosed(e);
        }

        private static void AddField(TableLayoutPanel fields, string label, TextBox box)
        {
            fields.Controls.Add(new Label { Text = label, AutoSize = true, Margin = new Padding(3, 6, 3, 0) });
            fields.Controls.Add(box);
        }

        private void ItemChanged(object sender, EventArgs e)
        {
            try
            {
                if (InvokeRequired) BeginInvoke((Action)RefreshFromItem); else RefreshFromItem();
            }
            catch (InvalidOperationException)
            {
                // closing
            }
        }

        private void RefreshFromItem()
        {
            if (IsDisposed) return;
            updating = true;
            Text = (string.IsNullOrEmpty(item.Subject) ? "Untitled" : item.Subject) + (compose ? " - Message" : " - Read");
            if (to.Text != (item.To ?? "")) to.Text = item.To ?? "";
            if (subject.Text != (item.Subject ?? "")) subject.Text = item.Subject ?? "";
            if (body.Text != item.HTMLBody) body.Text = item.HTMLBody;
            attachments.Items.Clear();
            foreach (AttachmentImpl a in ((AttachmentsImpl)item.Attachments).Snapshot()) attachments.Items.Add(a.DisplayName + "  (" + a.Size + " bytes)");
            updating = false;
        }

        private void Attach()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Multiselect = true })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                foreach (string path in dialog.FileNames) item.Attachments.Add(path, Type.Missing, Type.Missing, Type.Missing);
            }
        }

        private void SaveAttachment()
        {
            if (attachments.SelectedIndex < 0) return;
            Attachment attachment = item.Attachments[attachments.SelectedIndex + 1];
            using (SaveFileDialog dialog = new SaveFileDialog { FileName = attachment.FileName })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK) attachment.SaveAsFile(dialog.FileName);
            }
        }

        private static void Respond(MailItem response)
        {
            if (response != null) response.Display(false);
        }
    }
}
