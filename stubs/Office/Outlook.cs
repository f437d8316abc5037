// Stand-in for the Outlook PIA (Microsoft.Office.Interop.Outlook) and the Office core PIA (Microsoft.Office.Core):
// the interfaces, enums and event delegates the add-in uses, in their PIA shapes. The in-memory Outlook that
// implements them is in OutlookApplication.cs.
using System;
using System.Collections;

namespace Microsoft.Office.Interop.Outlook
{
    #region Application

    /// <summary>
    /// The PIA's _Application has far more members than this stub declares. These are also plain
    /// .NET interfaces without the PIA's COM import attributes, so a cast between them succeeds
    /// only where the implementing class declares the target interface, not through COM
    /// QueryInterface.
    /// </summary>
    public interface _Application
    {
        NameSpace Session { get; }
        Microsoft.Office.Core.LanguageSettings LanguageSettings { get; }
        string Version { get; }
        Inspectors Inspectors { get; }
        Inspector ActiveInspector();
        object CreateItem(OlItemType ItemType);
        void Quit();
    }

    public interface Application : _Application, ApplicationEvents_11_Event
    {
    }

    public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);
    public delegate void ApplicationEvents_11_NewMailExEventHandler(string EntryIDCollection);
    public delegate void ApplicationEvents_11_MAPILogonCompleteEventHandler();
    public delegate void ApplicationEvents_11_QuitEventHandler();

    public interface ApplicationEvents_11_Event
    {
        event ApplicationEvents_11_ItemSendEventHandler ItemSend;
        event ApplicationEvents_11_NewMailExEventHandler NewMailEx;
        event ApplicationEvents_11_MAPILogonCompleteEventHandler MAPILogonComplete;
        event ApplicationEvents_11_QuitEventHandler Quit;
    }

    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    public interface Inspectors
    {
        event InspectorsEvents_NewInspectorEventHandler NewInspector;
    }

    public interface Inspector
    {
        object CurrentItem { get; }
        void Close(OlInspectorClose SaveMode);
    }

    #endregion

    #region Session and folders

    public interface NameSpace
    {
        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
        object GetItemFromID(string EntryIDItem, object EntryIDStore);
    }

    public interface MAPIFolder
    {
        string Name { get; }
        string EntryID { get; }
        Items Items { get; }
        Folders Folders { get; }
    }

    public interface Folder : MAPIFolder
    {
    }

    public interface Folders : IEnumerable
    {
        int Count { get; }
    }

    public interface Items : IEnumerable
    {
        int Count { get; }
    }

    #endregion

    #region Mail items

    public interface _MailItem
    {
        string EntryID { get; }
        object Parent { get; }
        string Subject { get; set; }
        string To { get; set; }
        string SenderEmailAddress { get; }
        string Body { get; set; }
        string HTMLBody { get; set; }
        DateTime CreationTime { get; }
        DateTime ReceivedTime { get; }
        bool Saved { get; }
        Attachments Attachments { get; }
        Inspector GetInspector { get; }
        void Display(object Modal);
        void Send();
        void Save();
        MailItem Reply();
        MailItem ReplyAll();
        MailItem Forward();
    }

    public interface MailItem : _MailItem, ItemEvents_10_Event
    {
    }

    public delegate void ItemEvents_10_OpenEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_ReplyEventHandler(object Response, ref bool Cancel);
    public delegate void ItemEvents_10_ReplyAllEventHandler(object Response, ref bool Cancel);
    public delegate void ItemEvents_10_ForwardEventHandler(object Forward, ref bool Cancel);

    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_OpenEventHandler Open;
        event ItemEvents_10_ReplyEventHandler Reply;
        event ItemEvents_10_ReplyAllEventHandler ReplyAll;
        event ItemEvents_10_ForwardEventHandler Forward;
    }

    public interface Attachments : IEnumerable
    {
        int Count { get; }
        Attachment this[object Index] { get; }
        /// <summary>
        /// All four arguments are required here, whereas the PIA marks Type, Position and
        /// DisplayName as optional.
        /// </summary>
        Attachment Add(object Source, object Type, object Position, object DisplayName);
        void Remove(int Index);
    }

    public interface Attachment
    {
        int Index { get; }
        int Position { get; set; }
        int Size { get; }
        string DisplayName { get; }
        string FileName { get; }
        PropertyAccessor PropertyAccessor { get; }
        void SaveAsFile(string Path);
    }

    public interface PropertyAccessor
    {
        void SetProperty(string SchemaName, object Value);
    }

    #endregion

    #region Enums

    public enum OlItemType
    {
        olMailItem = 0
    }

    public enum OlDefaultFolders
    {
        olFolderDeletedItems = 3,
        olFolderSentMail = 5,
        olFolderInbox = 6,
        olFolderDrafts = 16
    }

    /// <summary>
    /// Only two of the PIA's members exist here; olByValue and olByReference are absent.
    /// </summary>
    public enum OlAttachmentType
    {
        olEmbeddeditem = 5,
        olOLE = 6
    }

    /// <summary>
    /// Only olDiscard exists here; the PIA also has olSave and olPromptForSave.
    /// </summary>
    public enum OlInspectorClose
    {
        olDiscard = 1
    }

    #endregion
}

namespace Microsoft.Office.Core
{
    public interface CommandBar
    {
    }

    public interface LanguageSettings
    {
        int this[MsoAppLanguageID Id] { get; }
    }

    public enum MsoAppLanguageID
    {
        msoLanguageIDUI = 2,
        msoLanguageIDExeMode = 4
    }

    public enum RibbonControlSize
    {
        RibbonControlSizeRegular = 0,
        RibbonControlSizeLarge = 1
    }
}
