/*
 * Exception whose message describes a failed reply; ServerAdapter throws it when a parsed reply
 * has status "fail".
 */
using System;
using Preference = Tizen.Applications.Preference;
using Vconf = Tizen.TV.System.Vconf;

namespace AppInfoViewer
{
    internal class FailedResponseException : Exception
    {
        public FailedResponseException(string message)
            : base(message)
        {
        }
    }
}
