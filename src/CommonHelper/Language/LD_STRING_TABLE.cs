/*
 * Ids of every text the add-in shows, grouped by the part that uses them. Each member is a key of
 * LanguageManager's table, so a member added here with no text there makes GetString throw.
 */
namespace CommonHelper.Language
{
    /// <summary>
    /// Ids of the texts LanguageManager.GetString returns.
    /// </summary>
    public enum LD_STRING_TABLE
    {
        #region 通用
        IDS_MY_ATTACHMENTS,
        /// <summary>
        /// Mapped to the same constant that LanguageManager compares the filter against, so the
        /// shown placeholder and the value read as no filter stay equal.
        /// </summary>
        IDS_FILE_DEMO,
        TipMessage,
        NetworkError,
        LoginInfoChange,
        LS_VERSION_TIP_TEXT,
        #endregion

        #region 写邮件
        AllFileFilter,
        Attachment,
        AuthenticationMessage,
        Await_NoteEvritraAwaitForm,
        Calculate,
        ExceedLoginTime_NoteMailMessageFormat,
        FailUpload,
        NetSkyDriveCacheFileButton_TextButton,
        NoResetValidTime,
        NoteCancelAttachment_NoteMessageFormat,
        NoteLogin_NoteMessageFormat,
        UploadAttachmentFailMessage,
        UploadAttachmentFailMessage_NoteMessageFormat,
        UploadAttachmentFormTitle,
        UploadAttachment_NoteMailMessageFormat,
        #endregion

        #region 读邮件
        /// <summary>
        /// Several read-mail ids repeat compose texts (Reason:, upload failed, Attachment) under
        /// their own keys, so each can be changed alone.
        /// </summary>
        READMAIL_CHANGE_ERROR_TEXT,
        READMAIL_ERROR_REASON,
        READMAIL_ERROR_REGAIN_UPLOAD,
        READMAIL_ERROR_START,
        READMAIL_ERROR_UPLOAD_FAIL,
        READMAIL_NOTICE_MSG,
        READMAIL_NOTICE_NO_UPLOAD,
        READMAIL_NOTICE_SIZE_OVERFLOW,
        READMAIL_TITTLE,
        READMAIL_UPLOADSTATE_WAITING,
        READMAIL_VALUE_UPLOADING,
        READMAIL_WITH_SERVER_TIME_OUT,
        #endregion

        #region 网盘
        DIRECTORYNAME_EMPTY,
        FOLDER_ERROR,
        IDS_ACCESS_RESTRICTION_HINT,
        IDS_HINT_DEL_FOLDER,
        IDS_LOADING,
        IDS_NET_HINT,
        IDS_NET_NO_RENAME,
        IDS_PREVIEW,
        IDS_PRIVATE_SPACE,
        IDS_PUBLIC_SPACE,
        IDS_ROOT_PATH,
        IDS_STARRED_MOUDE,
        #endregion

        #region 上传进度
        /// <summary>
        /// _attachedprogress needs string.Format with two arguments; shown as is, its braces appear
        /// literally.
        /// </summary>
        _attachedprogress,
        _cancledes,
        _unfold
        #endregion
    }
}
