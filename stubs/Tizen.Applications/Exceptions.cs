// Stand-in for the platform's application exceptions (Tizen.Applications.Exceptions): the failures a launch
// request can report. Launch requests here are always answered as launched; AppNotFoundException is thrown for the
// running context of an application that does not run.
using System;

namespace Tizen.Applications.Exceptions
{
    public class AppNotFoundException : InvalidOperationException
    {
        public AppNotFoundException()
        {
        }

        public AppNotFoundException(string message) : base(message)
        {
        }
    }

    public class LaunchRejectedException : InvalidOperationException
    {
    }

    public class PermissionDeniedException : InvalidOperationException
    {
    }
}
