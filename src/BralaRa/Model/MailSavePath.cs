using System;

namespace BralaRa.Model
{
    /// <summary>
    /// The drive folder one mail uploads into, with the state of a pick-from-local upload for it.
    /// </summary>
    public class MailSavePath
    {
        #region 属性
        private object _MailItemObj = null;
        public object MailItemObj
        {
            set { _MailItemObj = value; }
            get { return _MailItemObj; }
        }

        private string _SaveToSkyPath = "";
        public string SaveToSkyPath
        {
            set { _SaveToSkyPath = value; }
            get { return _SaveToSkyPath; }
        }

        /// <summary>
        /// True unless a pick-from-local upload is running for the mail (the compose ribbon clears
        /// it when its animation starts and sets it again when it stops).
        /// </summary>
        private bool _UploadComplete = true;
        public bool UploadComplete
        {
            set { _UploadComplete = value; }
            get { return _UploadComplete; }
        }

        /// <summary>
        /// Stops the running pick-from-local upload of the mail; null when none was registered.
        /// </summary>
        private Action _CancleTask = null;
        public Action CancleTask
        {
            set { _CancleTask = value; }
            get { return _CancleTask; }
        }
        #endregion
    }
}
