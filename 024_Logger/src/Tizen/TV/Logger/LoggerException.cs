using System;

namespace Tizen.TV.Logger
{
    /// <summary>
    /// Exception that occurs when a logger operation fails.
    /// </summary>
    /// <since_tizen>3</since_tizen>
    public class LoggerException : Exception
    {
        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <since_tizen>3</since_tizen>
        /// <value>The error code.</value>
        public LoggerError ErrorCode { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggerException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="errorCode">The error code.</param>
        /// <since_tizen>3</since_tizen>
        public LoggerException(string message, LoggerError errorCode) : base(message)
        {
            // Carries either a native return value cast to LoggerError or a code set by the
            // managed checks, so callers can branch without parsing Message.
            ErrorCode = errorCode;
        }
    }
}
