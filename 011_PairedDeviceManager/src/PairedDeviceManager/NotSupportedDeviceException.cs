/*
 * Declares its own exception type so callers can catch this case apart from others.
 */
using System;

namespace PairedDeviceManager
{
    public class NotSupportedDeviceException : Exception
    {
        public NotSupportedDeviceException()
        {
        }

        public NotSupportedDeviceException(string message) : base(message)
        {
        }

        /// <summary>
        /// Chains an underlying exception through InnerException.
        /// </summary>
        public NotSupportedDeviceException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
