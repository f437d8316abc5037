using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BralaRa.JsonModel
{
    /// <summary>
    /// Reply of the version request: the newest add-in version and its change notes.
    /// </summary>
    [DataContract]
    public class VersionJson
    {
        private String _versionNum;
        private List<UpdataInfoC> _versionInfoList;

        [DataMember(Name = "versionNum")]
        public String VersionNum
        {
            set { _versionNum = value; }
            get { return _versionNum; }
        }

        [DataMember(Name = "versionInfoList")]
        public List<UpdataInfoC> VersionInfoList
        {
            set { _versionInfoList = value; }
            get { return _versionInfoList; }
        }
    }
}
