using System;
using System.Runtime.Serialization;

namespace BralaRa.Model
{
    /// <summary>
    /// Reply of the user request.
    /// </summary>
    [DataContract]
    public class UserJson
    {
        private String _user_id;
        private long _uid;
        private long _account_id;
        private String _role;

        [DataMember(Name = "user_id")]
        public String User_id
        {
            set { _user_id = value; }
            get { return _user_id; }
        }

        [DataMember(Name = "uid")]
        public long Uid
        {
            set { _uid = value; }
            get { return _uid; }
        }

        [DataMember(Name = "account_id")]
        public long Account_id
        {
            set { _account_id = value; }
            get { return _account_id; }
        }

        [DataMember(Name = "role")]
        public String Role
        {
            set { _role = value; }
            get { return _role; }
        }
    }
}
