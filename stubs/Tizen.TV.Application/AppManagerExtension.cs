// Stand-in for the TV platform's Tizen.TV.Application.AppManagerExtension: whether an application is
// installed, asked of the stand-in application manager (the package list, stubs/Tizen.Applications/packages.txt).
using System;
using Tizen.Applications;

namespace Tizen.TV.Application
{
    public static class AppManagerExtension
    {
        public static bool IsApplicationInstalled(this string applicationId)
        {
            try
            {
                return ApplicationManager.GetInstalledApplication(applicationId) != null;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
