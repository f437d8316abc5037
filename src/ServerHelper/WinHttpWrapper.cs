using System.Net;

namespace ServerHelper
{
    /// <summary>
    /// Proxy settings for every request LDServerApi sends: none, the system's default proxy, or a proxy the user gave
    /// (with optional credentials).
    /// </summary>
    public static class WinHttpWrapper
    {
        private static ProxyType _ProxyType = ProxyType.Default;
        private static string _ProxyServer = "";
        private static string _ProxyUser = "";
        private static string _ProxyPassword = "";

        public static void SetProxyType(ProxyType type)
        {
            _ProxyType = type;
        }

        public static void SetProxyServer(string server)
        {
            _ProxyServer = server;
        }

        public static void SetProxyUser(string user)
        {
            _ProxyUser = user;
        }

        public static void SetProxyPassword(string password)
        {
            _ProxyPassword = password;
        }

        /// <summary>
        /// The proxy a request uses; null means a direct connection.
        /// </summary>
        internal static IWebProxy Proxy
        {
            get
            {
                switch (_ProxyType)
                {
                    case ProxyType.NoProxy:
                        return null;
                    case ProxyType.UserProxy:
                        WebProxy proxy = new WebProxy(_ProxyServer);
                        if (!string.IsNullOrEmpty(_ProxyUser))
                        {
                            proxy.Credentials = new NetworkCredential(_ProxyUser, _ProxyPassword);
                        }
                        return proxy;
                    default:
                        return WebRequest.GetSystemWebProxy();
                }
            }
        }
    }
}
