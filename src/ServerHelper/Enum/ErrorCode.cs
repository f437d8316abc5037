namespace ServerHelper.Enum
{
    /// <summary>
    /// Result of one request to the drive server, carried as AsyncEventWithDataArgs.Data.
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>The server answered 2xx.</summary>
        Success,
        /// <summary>The account's free space is smaller than the size asked for (HTTP 413).</summary>
        OverLimit,
        /// <summary>No answer from the server: connection refused, timed out or cut.</summary>
        ErrorToRefreshFailed,
        /// <summary>The session token is unknown or no longer valid (HTTP 401).</summary>
        TOKEN_EXPRIED,
        /// <summary>Login refused: wrong user name or password.</summary>
        LoginFailed,
        /// <summary>Login accepted, but the password has expired and must be reset first.</summary>
        PasswordExpired,
        /// <summary>The attachment could not be written to or read from the local cache.</summary>
        SaveFailed,
        /// <summary>Any other refusal of the server (404, 409, 403, 500 ...).</summary>
        ServerError
    }
}
