using System;
using System.Runtime.Serialization;

namespace BralaRa.JsonModel
{
    /// <summary>
    /// Body of a refused request.
    /// </summary>
    [DataContract]
    public class ErrorJson
    {
        private String _message;

        [DataMember(Name = "message")]
        public String Message
        {
            set { _message = value; }
            get { return _message; }
        }
    }
}
