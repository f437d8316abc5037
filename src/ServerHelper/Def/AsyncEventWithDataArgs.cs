using System.ComponentModel;

namespace ServerHelper.Def
{
    /// <summary>
    /// Completion of one drive request. One instance goes to every subscriber of the event, so the first handler that
    /// takes the reply sets Handle and the others leave it alone. UserState is the PageCode the request was sent with.
    /// </summary>
    public class AsyncEventWithDataArgs<T> : AsyncCompletedEventArgs
    {
        private bool _Handle = false;
        private T _Data;
        private object _AppData;
        private object[] _Param;

        public AsyncEventWithDataArgs(T data, object appData, object[] param, object userState)
            : base(null, false, userState)
        {
            _Data = data;
            _AppData = appData;
            _Param = param;
        }

        public bool Handle
        {
            set { _Handle = value; }
            get { return _Handle; }
        }

        /// <summary>
        /// The result of the request.
        /// </summary>
        public T Data
        {
            get { return _Data; }
        }

        /// <summary>
        /// The reply's JSON text, the caller's own data handed back, or an object[] of both (see each Send* member).
        /// </summary>
        public object AppData
        {
            get { return _AppData; }
        }

        /// <summary>
        /// The request's arguments or the reply text, laid out per request (see each Send* member).
        /// </summary>
        public object[] Param
        {
            get { return _Param; }
        }
    }
}
