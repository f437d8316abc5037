using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BralaRa.JsonModel
{
    /// <summary>
    /// Reply of a folder listing: the entries of one folder.
    /// </summary>
    [DataContract]
    public class TreeJson
    {
        private List<TreeNodeJson> _content;

        [DataMember(Name = "content")]
        public List<TreeNodeJson> Content
        {
            set { _content = value; }
            get { return _content; }
        }
    }
}
