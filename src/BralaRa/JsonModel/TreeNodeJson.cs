using System;
using System.Runtime.Serialization;

namespace BralaRa.JsonModel
{
    /// <summary>
    /// One entry of a folder listing. The server sends "path" and "size"; EvritraExplorerForm renames them to
    /// "paths" and "sizes" before deserialising.
    /// </summary>
    [DataContract]
    public class TreeNodeJson
    {
        private String _paths;
        private String _path_type;
        private int _access_mode;
        private int _access_restriction;
        private Boolean _is_dir;
        private Boolean _is_shared;
        private String _team_id;
        private long _neid;
        private String _sizes;

        //空间内的完整路径，如 "/a/b.txt"
        [DataMember(Name = "paths")]
        public String Paths
        {
            set { _paths = value; }
            get { return _paths; }
        }

        //"self" 个人空间, "ent" 企业公共空间
        [DataMember(Name = "path_type")]
        public String Path_type
        {
            set { _path_type = value; }
            get { return _path_type; }
        }

        //LD_PRIVILEGE 位
        [DataMember(Name = "access_mode")]
        public int Access_mode
        {
            set { _access_mode = value; }
            get { return _access_mode; }
        }

        //非0表示帐户停用
        [DataMember(Name = "access_restriction")]
        public int Access_restriction
        {
            set { _access_restriction = value; }
            get { return _access_restriction; }
        }

        [DataMember(Name = "is_dir")]
        public Boolean Is_dir
        {
            set { _is_dir = value; }
            get { return _is_dir; }
        }

        [DataMember(Name = "is_shared")]
        public Boolean Is_shared
        {
            set { _is_shared = value; }
            get { return _is_shared; }
        }

        [DataMember(Name = "team_id")]
        public String Team_id
        {
            set { _team_id = value; }
            get { return _team_id; }
        }

        [DataMember(Name = "neid")]
        public long Neid
        {
            set { _neid = value; }
            get { return _neid; }
        }

        //可读的大小，如 "1.5 MB"
        [DataMember(Name = "sizes")]
        public String Sizes
        {
            set { _sizes = value; }
            get { return _sizes; }
        }
    }
}
