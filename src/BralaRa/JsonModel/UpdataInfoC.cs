using System;
using System.Runtime.Serialization;

namespace BralaRa.JsonModel
{
    /// <summary>
    /// One change note of a version.
    /// </summary>
    [DataContract]
    public class UpdataInfoC
    {
        private String _updataInfo;

        [DataMember(Name = "updataInfo")]
        public String UpdataInfo
        {
            set { _updataInfo = value; }
            get { return _updataInfo; }
        }
    }
}
