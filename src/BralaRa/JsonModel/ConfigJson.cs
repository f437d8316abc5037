using System;
using System.Runtime.Serialization;

namespace BralaRa.JsonModel
{
    /// <summary>
    /// Top-level server reply with a code and an array of setting records. Content stays null when
    /// the key is absent.
    /// </summary>
    [DataContract]
    public class ConfigJson
    {
        private String _code;
        private ServerInfoJson[] _content;

        [DataMember(Name = "code")]
        public String Code
        {
            set { _code = value; }
            get { return _code; }
        }
        [DataMember(Name = "content")]
        public ServerInfoJson[] Content
        {
            set { _content = value; }
            get { return _content; }
        }
    }
}
