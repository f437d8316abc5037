namespace CommonHelper.Def
{
    /// <summary>
    /// Answers whether an access mode holds a right.
    /// </summary>
    public static class CLDPrivilege
    {
        public static bool CanUpload(LD_PRIVILEGE privilege)
        {
            return Has(privilege, LD_PRIVILEGE.UPLOAD);
        }

        public static bool CanDownload(LD_PRIVILEGE privilege)
        {
            return Has(privilege, LD_PRIVILEGE.DOWNLOAD);
        }

        public static bool CanPreview(LD_PRIVILEGE privilege)
        {
            return Has(privilege, LD_PRIVILEGE.PREVIEW);
        }

        public static bool CanRename(LD_PRIVILEGE privilege)
        {
            return Has(privilege, LD_PRIVILEGE.RENAME);
        }

        public static bool CanCreateFolder(LD_PRIVILEGE privilege)
        {
            return Has(privilege, LD_PRIVILEGE.CREATE_FOLDER);
        }

        public static bool CanCreateDownloadLink(LD_PRIVILEGE privilege)
        {
            return Has(privilege, LD_PRIVILEGE.CREATE_DOWNLOAD_LINK);
        }

        public static bool CanCreateUploadLink(LD_PRIVILEGE privilege)
        {
            return Has(privilege, LD_PRIVILEGE.CREATE_UPLOAD_LINK);
        }

        private static bool Has(LD_PRIVILEGE privilege, LD_PRIVILEGE right)
        {
            return (privilege & right) == right;
        }
    }
}
