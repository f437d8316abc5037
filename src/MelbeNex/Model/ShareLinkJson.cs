/*
 * Maps the share-link reply's url and expiration members to properties by their JSON names for
 * DataContract serialization; a member missing from the reply leaves its property null.
 */
using System;
using System.Runtime.Serialization;

namespace MelbeNex.Model
{
    /// <summary>
    /// Reply of a share-link request.
    /// </summary>
    [DataContract]
    public class ShareLinkJson
    {
        private String _url;
        private String _expiration;

        //分享页面的地址
        [DataMember(Name = "url")]
        public String url
        {
            set { _url = value; }
            get { return _url; }
        }

        //"-1" 永久有效，否则 "yyyy-MM-ddTHH:mm:ss.fff+08:00"
        [DataMember(Name = "expiration")]
        public String Expiration
        {
            set { _expiration = value; }
            get { return _expiration; }
        }
    }
}
