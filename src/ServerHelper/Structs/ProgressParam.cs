/*
 * Holds one attachment's upload progress as values that code outside the assembly can only read,
 * because every setter is internal. It gives two byte counts (all bytes sent so far and bytes sent
 * since the last report), a whole-number percentage, remaining and elapsed seconds kept as
 * strings, and a flag for whether a speed can be shown. Until they are set, the name is empty, the
 * counts and percentage are zero and both times are "0".
 */
namespace ServerHelper.Structs
{
    /// <summary>
    /// Upload progress of one attachment.
    /// </summary>
    public class ProgressParam : ParamBase
    {
        private string _AttachmentDisplayName = "";
        public string AttachmentDisplayName
        {
            internal set { _AttachmentDisplayName = value; }
            get { return _AttachmentDisplayName; }
        }

        //该附件已上传的字节数
        private long _PastUploadLength = 0;
        public long PastUploadLength
        {
            internal set { _PastUploadLength = value; }
            get { return _PastUploadLength; }
        }

        //自上次报告以来上传的字节数
        private long _NowUploadLength = 0;
        public long NowUploadLength
        {
            internal set { _NowUploadLength = value; }
            get { return _NowUploadLength; }
        }

        //百分比 0..100
        private int _Value = 0;
        /// <summary>
        /// Nothing here clamps this value, so keeping it within the stated range is up to the code
        /// that sets it.
        /// </summary>
        public int Value
        {
            internal set { _Value = value; }
            get { return _Value; }
        }

        //剩余秒数
        private string _RestTime = "0";
        public string RestTime
        {
            internal set { _RestTime = value; }
            get { return _RestTime; }
        }

        //已用秒数
        private string _OutTime = "0";
        public string OutTime
        {
            internal set { _OutTime = value; }
            get { return _OutTime; }
        }

        //已用时间足够计算速度
        private bool _IsDisplaySpeed = false;
        public bool IsDisplaySpeed
        {
            internal set { _IsDisplaySpeed = value; }
            get { return _IsDisplaySpeed; }
        }
    }
}
