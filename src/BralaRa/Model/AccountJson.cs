using System;
using System.Runtime.Serialization;

namespace BralaRa.Model
{
    /// <summary>
    /// Reply of the account request.
    /// </summary>
    [DataContract]
    public class AccountJson
    {
        private Boolean _account_auth_status;

        //企业是否已完成实名认证
        [DataMember(Name = "account_auth_status")]
        public Boolean Account_auth_status
        {
            set { _account_auth_status = value; }
            get { return _account_auth_status; }
        }
    }
}
