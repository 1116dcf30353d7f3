/*
 * Exception carrying only a message; LoadAppListAsync catches it and retries the app-list request
 * after ten seconds.
 */
using System;
using Preference = Tizen.Applications.Preference;
using Vconf = Tizen.TV.System.Vconf;

namespace AppInfoViewer
{
    internal class InvalidATokenException : Exception
    {
        public InvalidATokenException(string message)
            : base(message)
        {
        }
    }
}
