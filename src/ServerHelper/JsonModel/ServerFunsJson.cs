/*
 * Maps the server-functions reply's isExistPersonalSpace member for DataContract serialization; a
 * reply without it leaves the property false.
 */
using System.Runtime.Serialization;

namespace ServerHelper.JsonModel
{
    /// <summary>
    /// Reply of the server-functions request.
    /// </summary>
    [DataContract]
    public class ServerFunsJson
    {
        private bool _isExistPersonalSpace;

        [DataMember(Name = "isExistPersonalSpace")]
        public bool IsExistPersonalSpace
        {
            set { _isExistPersonalSpace = value; }
            get { return _isExistPersonalSpace; }
        }
    }
}
