using System;
using System.Runtime.Serialization;
namespace BralaRa.JsonModel
{
    /// <summary>
    /// One server setting record. Keys missing from the data leave the matching property null,
    /// including Values.
    /// </summary>
    [DataContract]
    public class ServerInfoJson
    {
        private String _config_type;
        private String _name;
        private String[] _values;

        [DataMember(Name = "config_type")]
        public String ConfigType
        {
            set { _config_type = value; }
            get { return _config_type; }
        }

        [DataMember(Name = "name")]
        public String Name
        {
            set { _name = value; }
            get { return _name; }   
        }

        [DataMember(Name = "values")]
        public String[] Values
        {
            set { _values = value; }
            get { return _values; }
        }
    }
}
