// Stand-in for Outlook itself (the application behind the Outlook PIA): an in-memory session with Inbox, Drafts,
// Sent Items and Deleted Items, mail items and attachments. With a store folder, the folders are kept across restarts as
// plain files: <store>/<folder name>/<EntryID>/mail.txt (headers), body.html, and one file per attachment.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>The stand-in Outlook. storeFolder null: memory only.</summary>
    public sealed class OutlookApplication : Application
    {
        internal const string UserAddress = "me@localhost";
        internal readonly object Sync = new object();
        internal readonly string StoreFolder;
        internal Microsoft.Office.Tools.Ribbon.RibbonFactoryImpl RibbonHost;
        private readonly SessionImpl session;
        private readonly InspectorsImpl inspectors = new InspectorsImpl();
        private readonly List<InspectorImpl> openInspectors = new List<InspectorImpl>();
        private ApplicationEvents_11_QuitEventHandler quitHandlers;
        private Control ui;
        private Form explorer;
        private bool quitting;

        public OutlookApplication(string storeFolder)
        {
            StoreFolder = storeFolder;
            session = new SessionImpl(this);
        }

        #region Outlook object model

        public NameSpace Session { get { return session; } }
        public Microsoft.Office.Core.LanguageSettings LanguageSettings { get { return new LanguageSettingsImpl(); } }
        /// <summary>
        /// Always the same fixed string in this stub, whereas Outlook reports the version of the
        /// installed build.
        /// </summary>
        public string Version { get { return "16.0.0.0"; } }
        public Inspectors Inspectors { get { return inspectors; } }

        public event ApplicationEvents_11_ItemSendEventHandler ItemSend;
        public event ApplicationEvents_11_NewMailExEventHandler NewMailEx;
        public event ApplicationEvents_11_MAPILogonCompleteEventHandler MAPILogonComplete;

        event ApplicationEvents_11_QuitEventHandler ApplicationEvents_11_Event.Quit
        {
            add { quitHandlers += value; }
            remove { quitHandlers -= value; }
        }

        /// <summary>The inspector of the mail window activated last, or null when none is open.</summary>
        public Inspector ActiveInspector()
        {
            lock (Sync) return openInspectors.LastOrDefault();
        }

        /// <summary>
        /// ItemType is ignored in this stub: every call returns a new mail item. Outlook instead
        /// creates the kind of item asked for, such as an appointment, contact or task.
        /// </summary>
        public object CreateItem(OlItemType ItemType)
        {
            return new MailItemImpl(this);
        }

        /// <summary>Raises Quit once, then closes every window.</summary>
        public void Quit()
        {
            lock (Sync)
            {
                if (quitting) return;
                quitting = true;
            }
            if (quitHandlers != null) quitHandlers();
            OnUi(() =>
            {
                List<InspectorImpl> open;
                lock (Sync) open = openInspectors.ToList();
                foreach (InspectorImpl inspector in open) inspector.Close(OlInspectorClose.olDiscard);
                if (explorer != null) explorer.Close();
            });
        }

        #endregion

        #region Host calls

        /// <summary>A mail arrives: it is put into the Inbox (and the store) and NewMailEx is raised with its EntryID.</summary>
        public MailItem DeliverMail(string subject, string from, string body, params string[] attachmentPaths)
        {
            MailItemImpl mail = new MailItemImpl(this) { Subject = subject, To = UserAddress };
            if (body != null && body.IndexOf("<html", StringComparison.OrdinalIgnoreCase) >= 0) mail.HTMLBody = body; else mail.Body = body;
            foreach (string path in attachmentPaths ?? new string[0]) mail.Attachments.Add(path, Type.Missing, Type.Missing, Type.Missing);
            mail.MarkSent(from);
            session.Folder(OlDefaultFolders.olFolderInbox).Put(mail);
            if (NewMailEx != null) NewMailEx(mail.EntryID);
            return mail;
        }

        /// <summary>
        /// Makes the explorer window on the calling thread, which becomes the thread of all mail windows (calls from other
        /// threads are posted to it). Call before loading the add-in; run it with System.Windows.Forms.Application.Run.
        /// </summary>
        public Form CreateExplorerWindow()
        {
            ui = new Control();
            IntPtr handle = ui.Handle;
            explorer = new ExplorerWindow(this);
            explorer.FormClosed += (s, e) =>
            {
                explorer = null;
                Quit();
            };
            return explorer;
        }

        #endregion

        #region Stand-in internals

        internal event EventHandler FoldersChanged;

        internal void OnFoldersChanged()
        {
            if (FoldersChanged != null) FoldersChanged(this, EventArgs.Empty);
        }

        internal void RaiseMAPILogonComplete()
        {
            if (MAPILogonComplete != null) MAPILogonComplete();
        }

        internal bool RaiseItemSend(MailItemImpl item)
        {
            bool cancel = false;
            if (ItemSend != null) ItemSend(item, ref cancel);
            return cancel;
        }

        /// <summary>Runs a window action on the windows' thread (posted when called from another thread).</summary>
        internal void OnUi(Action action)
        {
            Control target = ui;
            if (target != null && target.InvokeRequired) target.BeginInvoke(action); else action();
        }

        /// <summary>Opens the mail's window: NewInspector, the item's Open, then the window with its ribbons loaded.</summary>
        internal void ShowWindow(MailItemImpl item, bool modal)
        {
            InspectorImpl inspector = (InspectorImpl)item.GetInspector;
            if (inspector.Window != null)
            {
                inspector.Window.Activate();
                return;
            }
            inspectors.Raise(inspector);
            if (item.RaiseOpen()) return;
            string ribbonType = item.IsSent ? "Microsoft.Outlook.Mail.Read" : "Microsoft.Outlook.Mail.Compose";
            MailWindow window = new MailWindow(this, inspector, ribbonType);
            inspector.Window = window;
            SetActive(inspector);
            window.Activated += (s, e) => SetActive(inspector);
            window.FormClosed += (s, e) =>
            {
                lock (Sync) openInspectors.Remove(inspector);
                inspector.Window = null;
                item.DropInspector(inspector);
                foreach (Microsoft.Office.Tools.Ribbon.RibbonBase ribbon in Ribbons(ribbonType)) ribbon.RaiseClose();
            };
            foreach (Microsoft.Office.Tools.Ribbon.RibbonBase ribbon in Ribbons(ribbonType)) ribbon.RaiseLoad();
            if (modal) window.ShowDialog(); else window.Show();
        }

        internal IEnumerable<Microsoft.Office.Tools.Ribbon.RibbonBase> Ribbons(string ribbonType)
        {
            return RibbonHost == null ? Enumerable.Empty<Microsoft.Office.Tools.Ribbon.RibbonBase>() : RibbonHost.For(ribbonType);
        }

        private void SetActive(InspectorImpl inspector)
        {
            lock (Sync)
            {
                openInspectors.Remove(inspector);
                openInspectors.Add(inspector);
            }
        }

        internal static DateTime Now()
        {
            DateTime now = DateTime.Now;
            return new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerSecond, now.Kind);
        }

        #endregion
    }

    #region Session, folders

    internal sealed class SessionImpl : NameSpace
    {
        private readonly OutlookApplication app;
        private readonly Dictionary<OlDefaultFolders, FolderImpl> folders = new Dictionary<OlDefaultFolders, FolderImpl>();

        internal SessionImpl(OutlookApplication app)
        {
            this.app = app;
            folders[OlDefaultFolders.olFolderInbox] = new FolderImpl(app, "Inbox", OlDefaultFolders.olFolderInbox);
            folders[OlDefaultFolders.olFolderDrafts] = new FolderImpl(app, "Drafts", OlDefaultFolders.olFolderDrafts);
            folders[OlDefaultFolders.olFolderSentMail] = new FolderImpl(app, "Sent Items", OlDefaultFolders.olFolderSentMail);
            folders[OlDefaultFolders.olFolderDeletedItems] = new FolderImpl(app, "Deleted Items", OlDefaultFolders.olFolderDeletedItems);
        }

        internal FolderImpl Folder(OlDefaultFolders type) { return folders[type]; }
        internal IEnumerable<FolderImpl> All { get { return folders.Values; } }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType) { return folders[FolderType]; }

        /// <summary>
        /// EntryIDStore is ignored in this stub, and only the mails currently held in the four
        /// default folders are searched by EntryID. An unknown ID ends in a COMException, as it
        /// does in Outlook.
        /// </summary>
        public object GetItemFromID(string EntryIDItem, object EntryIDStore)
        {
            MailItemImpl item = folders.Values.SelectMany(f => f.Snapshot()).FirstOrDefault(m => m.EntryID == EntryIDItem);
            if (item == null) throw new System.Runtime.InteropServices.COMException("The item could not be found: " + EntryIDItem);
            return item;
        }
    }

    internal sealed class FolderImpl : Folder, Items
    {
        private readonly OutlookApplication app;
        private readonly List<MailItemImpl> items = new List<MailItemImpl>();

        internal FolderImpl(OutlookApplication app, string name, OlDefaultFolders type)
        {
            this.app = app;
            Name = name;
            EntryID = ((int)type).ToString("X48");
            if (app.StoreFolder != null && Directory.Exists(Dir))
            {
                foreach (string dir in Directory.GetDirectories(Dir).Where(d => File.Exists(Path.Combine(d, "mail.txt"))))
                {
                    items.Add(MailStore.Read(app, this, dir));
                }
                items.Sort((a, b) => a.ReceivedTime != b.ReceivedTime ? a.ReceivedTime.CompareTo(b.ReceivedTime) : a.CreationTime.CompareTo(b.CreationTime));
            }
        }

        public string Name { get; private set; }
        public string EntryID { get; private set; }
        public Items Items { get { return this; } }
        public Folders Folders { get { return new NoFolders(); } }
        internal string Dir { get { return Path.Combine(app.StoreFolder, Name); } }

        int Items.Count { get { return Snapshot().Count; } }
        IEnumerator IEnumerable.GetEnumerator() { return Snapshot().GetEnumerator(); }

        internal List<MailItemImpl> Snapshot()
        {
            lock (app.Sync) return items.ToList();
        }

        /// <summary>Moves the mail here from its folder (if any) and writes it to the store.</summary>
        internal void Put(MailItemImpl mail)
        {
            lock (app.Sync)
            {
                FolderImpl from = mail.Folder;
                if (from != null)
                {
                    from.items.Remove(mail);
                    MailStore.Delete(app, from, mail);
                }
                if (!items.Contains(mail)) items.Add(mail);
                mail.Folder = this;
                MailStore.Write(app, this, mail);
            }
            app.OnFoldersChanged();
        }
    }

    /// <summary>The default folders have no subfolders.</summary>
    internal sealed class NoFolders : Folders
    {
        public int Count { get { return 0; } }
        public IEnumerator GetEnumerator() { return new object[0].GetEnumerator(); }
    }

    #endregion

    #region Mail items

    internal sealed class MailItemImpl : MailItem
    {
        private static readonly DateTime None = new DateTime(4501, 1, 1);
        private readonly OutlookApplication app;
        private readonly AttachmentsImpl attachments;
        private string subject, to, htmlBody;
        private InspectorImpl inspector;
        private ItemEvents_10_ReplyEventHandler replyHandlers;
        private ItemEvents_10_ReplyAllEventHandler replyAllHandlers;
        private ItemEvents_10_ForwardEventHandler forwardHandlers;

        internal MailItemImpl(OutlookApplication app)
        {
            this.app = app;
            attachments = new AttachmentsImpl(this);
            htmlBody = Html("&nbsp;");
            CreationTime = OutlookApplication.Now();
            ReceivedTime = None;
        }

        /// <summary>Raised (on any thread) when a property or the attachments change.</summary>
        internal event EventHandler Changed;
        internal FolderImpl Folder;
        /// <summary>Received or sent: opens in a read window.</summary>
        internal bool IsSent;
        internal OutlookApplication App { get { return app; } }

        #region Properties

        public string EntryID { get; internal set; }
        public object Parent { get { return Folder; } }
        public string SenderEmailAddress { get; internal set; }
        public DateTime CreationTime { get; internal set; }
        public DateTime ReceivedTime { get; internal set; }
        public bool Saved { get; internal set; }
        public Attachments Attachments { get { return attachments; } }
        public string Subject { get { return subject; } set { subject = value; OnChanged(); } }
        public string To { get { return to; } set { to = string.IsNullOrEmpty(value) ? null : value; OnChanged(); } }
        public string HTMLBody { get { return htmlBody; } set { htmlBody = value ?? ""; OnChanged(); } }

        public string Body
        {
            get
            {
                string text = Regex.Replace(htmlBody, "<head.*?</head>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                text = Regex.Replace(text, @"<br\s*/?>|</p>|</div>", "\r\n", RegexOptions.IgnoreCase);
                return WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            }
            set
            {
                HTMLBody = Html(WebUtility.HtmlEncode(value ?? "").Replace("\r\n", "\n").Replace("\n", "<br>"));
            }
        }

        public Inspector GetInspector
        {
            get
            {
                lock (app.Sync) return inspector ?? (inspector = new InspectorImpl(this));
            }
        }

        #endregion

        #region Actions

        public void Display(object Modal)
        {
            bool modal = Modal is bool && (bool)Modal;
            app.OnUi(() => app.ShowWindow(this, modal));
        }

        /// <summary>ItemSend; unless cancelled the mail goes to Sent Items and its window closes.</summary>
        public void Send()
        {
            if (app.RaiseItemSend(this)) return;
            MarkSent(OutlookApplication.UserAddress);
            ((SessionImpl)app.Session).Folder(OlDefaultFolders.olFolderSentMail).Put(this);
            CloseWindow();
        }

        /// <summary>Saved; a mail in no folder goes to Drafts. Written to the store.</summary>
        public void Save()
        {
            if (EntryID == null) EntryID = NewEntryID();
            Saved = true;
            (Folder ?? ((SessionImpl)app.Session).Folder(OlDefaultFolders.olFolderDrafts)).Put(this);
            OnChanged(false);
        }

        public MailItem Reply()
        {
            return Respond("RE: ", SenderEmailAddress, false, (MailItem r, ref bool c) => { if (replyHandlers != null) replyHandlers(r, ref c); });
        }

        public MailItem ReplyAll()
        {
            string others = string.Join("; ", (to ?? "").Split(';').Select(a => a.Trim()).Where(a => a != "" && a != OutlookApplication.UserAddress));
            string all = string.Join("; ", new[] { SenderEmailAddress, others }.Where(a => !string.IsNullOrEmpty(a)));
            return Respond("RE: ", all, false, (MailItem r, ref bool c) => { if (replyAllHandlers != null) replyAllHandlers(r, ref c); });
        }

        public MailItem Forward()
        {
            return Respond("FW: ", null, true, (MailItem r, ref bool c) => { if (forwardHandlers != null) forwardHandlers(r, ref c); });
        }

        #endregion

        #region Events

        public event ItemEvents_10_OpenEventHandler Open;

        event ItemEvents_10_ReplyEventHandler ItemEvents_10_Event.Reply
        {
            add { replyHandlers += value; }
            remove { replyHandlers -= value; }
        }

        event ItemEvents_10_ReplyAllEventHandler ItemEvents_10_Event.ReplyAll
        {
            add { replyAllHandlers += value; }
            remove { replyAllHandlers -= value; }
        }

        event ItemEvents_10_ForwardEventHandler ItemEvents_10_Event.Forward
        {
            add { forwardHandlers += value; }
            remove { forwardHandlers -= value; }
        }

        #endregion

        #region Stand-in internals

        private delegate void ResponseEvent(MailItem response, ref bool cancel);

        /// <summary>Makes the response mail and raises its event; null when a handler cancels.</summary>
        private MailItem Respond(string prefix, string recipients, bool withAttachments, ResponseEvent raise)
        {
            MailItemImpl response = new MailItemImpl(app) { Subject = prefix + subject, To = recipients };
            response.HTMLBody = Html("&nbsp;</p><p class=MsoNormal>-----Original Message-----<br>From: " + WebUtility.HtmlEncode(SenderEmailAddress ?? "")
                + "<br>Subject: " + WebUtility.HtmlEncode(subject ?? "") + "</p>" + Regex.Replace(htmlBody, @"^.*?<body[^>]*>|</body>.*$", "", RegexOptions.Singleline | RegexOptions.IgnoreCase) + "<p>");
            if (withAttachments)
            {
                foreach (AttachmentImpl a in attachments.Snapshot()) response.attachments.AddCopy(a);
            }
            bool cancel = false;
            raise(response, ref cancel);
            return cancel ? null : response;
        }

        internal static string Html(string paragraph)
        {
            return "<html><head><meta http-equiv=Content-Type content=\"text/html; charset=utf-8\"></head><body lang=EN-US><div class=WordSection1><p class=MsoNormal>"
                + paragraph + "</p></div></body></html>";
        }

        internal void MarkSent(string from)
        {
            IsSent = true;
            SenderEmailAddress = from;
            ReceivedTime = OutlookApplication.Now();
            Saved = true;
            if (EntryID == null) EntryID = NewEntryID();
        }

        private static string NewEntryID()
        {
            return (Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N")).ToUpperInvariant();
        }

        internal bool RaiseOpen()
        {
            bool cancel = false;
            if (Open != null) Open(ref cancel);
            return cancel;
        }

        internal void DropInspector(InspectorImpl closed)
        {
            lock (app.Sync) if (inspector == closed) inspector = null;
        }

        internal void CloseWindow()
        {
            InspectorImpl open;
            lock (app.Sync) open = inspector;
            if (open != null) open.Close(OlInspectorClose.olDiscard);
        }

        internal void OnChanged(bool dirty = true)
        {
            if (dirty) Saved = false;
            EventHandler handler = Changed;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        #endregion
    }

    internal sealed class AttachmentsImpl : Attachments
    {
        private readonly MailItemImpl mail;
        private readonly List<AttachmentImpl> list = new List<AttachmentImpl>();

        internal AttachmentsImpl(MailItemImpl mail)
        {
            this.mail = mail;
        }

        public int Count { get { return Snapshot().Count; } }

        /// <summary>1-based.</summary>
        public Attachment this[object Index]
        {
            get
            {
                int index = Convert.ToInt32(Index);
                lock (list)
                {
                    if (index < 1 || index > list.Count) throw new IndexOutOfRangeException("Attachment index out of range: " + index);
                    return list[index - 1];
                }
            }
        }

        /// <summary>Reads the file at Source; DisplayName defaults to the file name.</summary>
        public Attachment Add(object Source, object Type, object Position, object DisplayName)
        {
            // This stub only takes a file path as Source and always copies the file's bytes,
            // ignoring Type. Outlook also accepts an Outlook item as Source and uses Type to
            // choose between a copy, a link or an embedded item.
            string path = (string)Source;
            AttachmentImpl attachment = new AttachmentImpl(this, File.ReadAllBytes(path), System.IO.Path.GetFileName(path),
                DisplayName as string ?? System.IO.Path.GetFileName(path), Position is int ? (int)Position : 1);
            Insert(attachment);
            return attachment;
        }

        /// <summary>1-based.</summary>
        public void Remove(int Index)
        {
            lock (list)
            {
                if (Index < 1 || Index > list.Count) throw new IndexOutOfRangeException("Attachment index out of range: " + Index);
                list.RemoveAt(Index - 1);
            }
            mail.OnChanged();
        }

        public IEnumerator GetEnumerator() { return Snapshot().GetEnumerator(); }

        internal List<AttachmentImpl> Snapshot()
        {
            lock (list) return list.ToList();
        }

        internal int IndexOf(AttachmentImpl attachment)
        {
            lock (list) return list.IndexOf(attachment) + 1;
        }

        internal void AddCopy(AttachmentImpl source)
        {
            Insert(new AttachmentImpl(this, source.Data, source.FileName, source.DisplayName, source.Position));
        }

        internal void Insert(AttachmentImpl attachment)
        {
            lock (list) list.Add(attachment);
            mail.OnChanged();
        }

        internal void Touch() { mail.OnChanged(); }
    }

    internal sealed class AttachmentImpl : Attachment, PropertyAccessor
    {
        private readonly AttachmentsImpl parent;
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        private int position;

        internal AttachmentImpl(AttachmentsImpl parent, byte[] data, string fileName, string displayName, int position)
        {
            this.parent = parent;
            Data = data;
            FileName = fileName;
            DisplayName = displayName;
            this.position = position;
        }

        internal byte[] Data { get; private set; }
        public int Index { get { return parent.IndexOf(this); } }
        public int Size { get { return Data.Length; } }
        public string DisplayName { get; private set; }
        public string FileName { get; private set; }
        public PropertyAccessor PropertyAccessor { get { return this; } }
        public int Position { get { return position; } set { position = value; parent.Touch(); } }

        public void SaveAsFile(string Path) { File.WriteAllBytes(Path, Data); }

        /// <summary>
        /// This stub keeps the value in a private dictionary without checking SchemaName, and
        /// nothing reads it back or writes it to the store. Outlook sets the named MAPI property on
        /// the attachment and rejects schema names it cannot resolve.
        /// </summary>
        public void SetProperty(string SchemaName, object Value)
        {
            lock (properties) properties[SchemaName] = Value;
        }
    }

    #endregion

    #region Inspectors, language

    internal sealed class InspectorImpl : Inspector
    {
        private readonly MailItemImpl item;

        internal InspectorImpl(MailItemImpl item)
        {
            this.item = item;
        }

        /// <summary>The open window, or null.</summary>
        internal Form Window;
        internal MailItemImpl Item { get { return item; } }
        public object CurrentItem { get { return item; } }

        /// <summary>
        /// SaveMode is ignored in this stub: the window is always just closed, as with discarding.
        /// In Outlook, olSave saves the item first and olPromptForSave asks the user.
        /// </summary>
        public void Close(OlInspectorClose SaveMode)
        {
            item.App.OnUi(() => { if (Window != null) Window.Close(); });
        }
    }

    internal sealed class InspectorsImpl : Inspectors
    {
        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        internal void Raise(Inspector inspector)
        {
            if (NewInspector != null) NewInspector(inspector);
        }
    }

    internal sealed class LanguageSettingsImpl : Microsoft.Office.Core.LanguageSettings
    {
        /// <summary>
        /// Id is ignored in this stub: every query returns the LCID of the current UI culture.
        /// Outlook returns the language that is set for the requested kind, such as install, user
        /// interface or help language.
        /// </summary>
        public int this[Microsoft.Office.Core.MsoAppLanguageID Id] { get { return CultureInfo.CurrentUICulture.LCID; } }
    }

    #endregion

    #region Store

    /// <summary>One folder per mail: mail.txt ("Key=escaped value" lines), body.html and the attachment files.</summary>
    internal static class MailStore
    {
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        internal static void Write(OutlookApplication app, FolderImpl folder, MailItemImpl mail)
        {
            if (app.StoreFolder == null) return;
            string dir = Path.Combine(folder.Dir, mail.EntryID);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            StringBuilder text = new StringBuilder();
            Line(text, "Subject", mail.Subject);
            Line(text, "To", mail.To);
            Line(text, "From", mail.SenderEmailAddress);
            Line(text, "Created", mail.CreationTime.Ticks.ToString());
            Line(text, "Received", mail.ReceivedTime.Ticks.ToString());
            Line(text, "Sent", mail.IsSent.ToString());
            int n = 0;
            foreach (AttachmentImpl a in ((AttachmentsImpl)mail.Attachments).Snapshot())
            {
                string file = (++n) + "_" + a.FileName;
                File.WriteAllBytes(Path.Combine(dir, file), a.Data);
                Line(text, "Attachment", string.Join("|", new[] { file, a.FileName, a.DisplayName, a.Position.ToString() }.Select(Uri.EscapeDataString)));
            }
            File.WriteAllText(Path.Combine(dir, "body.html"), mail.HTMLBody, Utf8);
            File.WriteAllText(Path.Combine(dir, "mail.txt"), text.ToString(), Utf8);
        }

        internal static void Delete(OutlookApplication app, FolderImpl folder, MailItemImpl mail)
        {
            if (app.StoreFolder == null) return;
            string dir = Path.Combine(folder.Dir, mail.EntryID);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        internal static MailItemImpl Read(OutlookApplication app, FolderImpl folder, string dir)
        {
            MailItemImpl mail = new MailItemImpl(app);
            mail.HTMLBody = File.ReadAllText(Path.Combine(dir, "body.html"), Utf8);
            foreach (string line in File.ReadAllLines(Path.Combine(dir, "mail.txt"), Utf8))
            {
                int eq = line.IndexOf('=');
                string key = line.Substring(0, eq), value = Uri.UnescapeDataString(line.Substring(eq + 1));
                switch (key)
                {
                    case "Subject": mail.Subject = value; break;
                    case "To": mail.To = value; break;
                    case "From": mail.SenderEmailAddress = value; break;
                    case "Created": mail.CreationTime = new DateTime(long.Parse(value), DateTimeKind.Local); break;
                    case "Received": mail.ReceivedTime = new DateTime(long.Parse(value), DateTimeKind.Local); break;
                    case "Sent": mail.IsSent = bool.Parse(value); break;
                    case "Attachment":
                        string[] p = value.Split('|').Select(Uri.UnescapeDataString).ToArray();
                        ((AttachmentsImpl)mail.Attachments).Insert(new AttachmentImpl((AttachmentsImpl)mail.Attachments, File.ReadAllBytes(Path.Combine(dir, p[0])), p[1], p[2], int.Parse(p[3])));
                        break;
                }
            }
            mail.EntryID = Path.GetFileName(dir);
            mail.Folder = folder;
            mail.Saved = true;
            return mail;
        }

        private static void Line(StringBuilder text, string key, string value)
        {
            if (value != null) text.Append(key).Append('=').Append(Uri.EscapeDataString(value)).Append('\n');
        }
    }

    #endregion
}
