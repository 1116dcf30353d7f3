// Stand-in for the platform's application exceptions (Tizen.Applications.Exceptions): the failures a launch
// request can report. Launch requests here are always answered as launched, so none is thrown.
using System;

namespace Tizen.Applications.Exceptions
{
    public class AppNotFoundException : InvalidOperationException
    {
    }

    public class LaunchRejectedException : InvalidOperationException
    {
    }

    public class PermissionDeniedException : InvalidOperationException
    {
    }
}
