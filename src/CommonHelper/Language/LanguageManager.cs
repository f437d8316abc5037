/*
 * Holds every text of the add-in in one fixed English table keyed by LD_STRING_TABLE, and keeps
 * the culture the add-in runs in. SetLanguage stores a culture, GetCultureInfo returns it or the
 * thread's UI culture, and GetLanguage walks that culture's parents to a language family.
 * GetString never consults the culture, so a set culture only reaches code that calls GetLanguage
 * or GetCultureInfo.
 */
using System.Collections.Generic;
using System.Globalization;

namespace CommonHelper.Language
{
    /// <summary>
    /// The add-in's texts and its language. One language is carried: every id has an English text.
    /// </summary>
    public static class LanguageManager
    {
        #region 字段
        /// <summary>
        /// Null until SetLanguage runs; one static shared by all threads with no lock, so the last
        /// call wins.
        /// </summary>
        private static CultureInfo cultureInfo;

        /// <summary>
        /// Shown in the empty file-type filter box. The filter is a comma-separated list of
        /// extensions, and a filter equal to this text counts as no filter.
        /// </summary>
        private const string FileDemo = "Example: .exe,.bat";

        /// <summary>
        /// Built once when the class is first used and only read afterwards. Some texts are
        /// fragments with a leading or trailing space, meant to be joined around a file name:
        /// Attachment + "a.pdf" + FailUpload gives "Attachment a.pdf upload failed".
        /// </summary>
        private static readonly Dictionary<LD_STRING_TABLE, string> strings = new Dictionary<LD_STRING_TABLE, string>
        {
            { LD_STRING_TABLE.IDS_MY_ATTACHMENTS, "Evritra Cloud Attachments" },
            { LD_STRING_TABLE.IDS_FILE_DEMO, FileDemo },
            { LD_STRING_TABLE.TipMessage, "Notice" },
            { LD_STRING_TABLE.NetworkError, "Network error. Check the connection and try again." },
            { LD_STRING_TABLE.LoginInfoChange, "The server settings have changed. Sign in again for them to take effect." },
            { LD_STRING_TABLE.LS_VERSION_TIP_TEXT, "New version: " },

            { LD_STRING_TABLE.AllFileFilter, "All files (*.*)" },
            { LD_STRING_TABLE.Attachment, "Attachment " },
            { LD_STRING_TABLE.AuthenticationMessage, "This account is not verified, so recipients get preview links instead of download links. Continue?" },
            { LD_STRING_TABLE.Await_NoteEvritraAwaitForm, "Waiting..." },
            { LD_STRING_TABLE.Calculate, "Calculating..." },
            { LD_STRING_TABLE.ExceedLoginTime_NoteMailMessageFormat, "Your session has expired. Please sign in again." },
            { LD_STRING_TABLE.FailUpload, " upload failed" },
            { LD_STRING_TABLE.NetSkyDriveCacheFileButton_TextButton, "Insert files from the cloud drive" },
            { LD_STRING_TABLE.NoResetValidTime, "Never expires" },
            { LD_STRING_TABLE.NoteCancelAttachment_NoteMessageFormat, "This file is already being uploaded for this mail: " },
            { LD_STRING_TABLE.NoteLogin_NoteMessageFormat, "You are not signed in. Please sign in and try again." },
            { LD_STRING_TABLE.UploadAttachmentFailMessage, "Reason: " },
            { LD_STRING_TABLE.UploadAttachmentFailMessage_NoteMessageFormat, "Click OK to upload it again, or Cancel to skip it." },
            { LD_STRING_TABLE.UploadAttachmentFormTitle, "Choose files to upload" },
            { LD_STRING_TABLE.UploadAttachment_NoteMailMessageFormat, "No subject" },

            { LD_STRING_TABLE.READMAIL_CHANGE_ERROR_TEXT, "Network error" },
            { LD_STRING_TABLE.READMAIL_ERROR_REASON, "Reason: " },
            { LD_STRING_TABLE.READMAIL_ERROR_REGAIN_UPLOAD, "Click OK to upload it again, or Cancel to skip it." },
            { LD_STRING_TABLE.READMAIL_ERROR_START, "Attachment " },
            { LD_STRING_TABLE.READMAIL_ERROR_UPLOAD_FAIL, " upload failed" },
            { LD_STRING_TABLE.READMAIL_NOTICE_MSG, "The attachments of this mail are still being uploaded." },
            { LD_STRING_TABLE.READMAIL_NOTICE_NO_UPLOAD, "This mail has no attachments to save to the cloud drive." },
            { LD_STRING_TABLE.READMAIL_NOTICE_SIZE_OVERFLOW, "The attachments are larger than the free space on the cloud drive." },
            { LD_STRING_TABLE.READMAIL_TITTLE, "Save attachments to the cloud drive" },
            { LD_STRING_TABLE.READMAIL_UPLOADSTATE_WAITING, "Waiting..." },
            { LD_STRING_TABLE.READMAIL_VALUE_UPLOADING, "Uploading..." },
            { LD_STRING_TABLE.READMAIL_WITH_SERVER_TIME_OUT, "Your session has expired. Please sign in again." },

            { LD_STRING_TABLE.DIRECTORYNAME_EMPTY, "Enter a folder name." },
            { LD_STRING_TABLE.FOLDER_ERROR, "The folder could not be created." },
            { LD_STRING_TABLE.IDS_ACCESS_RESTRICTION_HINT, " belongs to a disabled account and cannot be shared." },
            { LD_STRING_TABLE.IDS_HINT_DEL_FOLDER, "Delete the selected folder and everything in it?" },
            { LD_STRING_TABLE.IDS_LOADING, "Loading..." },
            { LD_STRING_TABLE.IDS_NET_HINT, " cannot be used: you do not have the rights this needs." },
            { LD_STRING_TABLE.IDS_NET_NO_RENAME, "You do not have the right to rename this item." },
            { LD_STRING_TABLE.IDS_PREVIEW, "Preview" },
            { LD_STRING_TABLE.IDS_PRIVATE_SPACE, "Personal space" },
            { LD_STRING_TABLE.IDS_PUBLIC_SPACE, "Company public space" },
            { LD_STRING_TABLE.IDS_ROOT_PATH, "Cloud drive" },
            { LD_STRING_TABLE.IDS_STARRED_MOUDE, "Starred" },

            // {0} is the number of attachments, {1} the number uploaded.
            { LD_STRING_TABLE._attachedprogress, "{1} of {0} attachments uploaded" },
            { LD_STRING_TABLE._cancledes, "Cancel the upload?" },
            { LD_STRING_TABLE._unfold, "Details" }
        };
        #endregion

        #region 方法
        public static string GetString(LD_STRING_TABLE id)
        {
            // The indexer throws KeyNotFoundException for an id with no entry, including an
            // integer cast to the enum outside its members; it never returns null or an empty
            // text.
            return strings[id];
        }

        public static void SetLanguage(CultureInfo culture)
        {
            // Passing null clears the setting, so GetCultureInfo falls back to the UI culture
            // again.
            cultureInfo = culture;
        }

        /// <summary>
        /// The culture set with SetLanguage; before that, the thread's UI culture.
        /// </summary>
        public static CultureInfo GetCultureInfo()
        {
            // CurrentUICulture is read at each call, so until a culture is set the result follows
            // the calling thread and can differ between threads.
            return cultureInfo ?? CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// Simplified Chinese cultures (zh-CN, zh-Hans, …) give LS_LANG_ZHCN, traditional ones
        /// (zh-TW, zh-Hant, …) LS_LANG_ZHTW, all others LS_LANG_ENUS.
        /// </summary>
        public static LD_LANG GetLanguage()
        {
            // The invariant culture has the empty name and ends the walk. Example: zh-CN's parent
            // is zh-Hans, so zh-CN returns LS_LANG_ZHCN on the second step; zh-TW likewise reaches
            // zh-Hant.
            for (CultureInfo culture = GetCultureInfo(); culture.Name != ""; culture = culture.Parent)
            {
                // Only these exact names match, and the walk only goes up, so a culture named just
                // zh returns LS_LANG_ENUS.
                if (culture.Name == "zh-Hans")
                {
                    return LD_LANG.LS_LANG_ZHCN;
                }
                if (culture.Name == "zh-Hant")
                {
                    return LD_LANG.LS_LANG_ZHTW;
                }
            }
            // Also reached at once when the starting culture is the invariant one, since the loop
            // body never runs.
            return LD_LANG.LS_LANG_ENUS;
        }
        #endregion
    }
}
