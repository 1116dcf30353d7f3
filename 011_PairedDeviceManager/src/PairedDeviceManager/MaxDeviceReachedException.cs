/*
 * Gives callers a separate exception type to catch, carrying an optional message.
 */
using System;

namespace PairedDeviceManager
{
    public class MaxDeviceReachedException : Exception
    {
        public MaxDeviceReachedException()
        {
        }

        public MaxDeviceReachedException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception, readable through InnerException.
        /// </summary>
        public MaxDeviceReachedException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
