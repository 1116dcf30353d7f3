// Stand-in for the TV platform's application status query (Tizen.TV.Application.AulAPIExtension): the status
// of an app by id, as the app framework reports it: 0 launching, 1 created, 2 focused, 3 visible, 4 background,
// -1 not running. Here the program and the apps it launched run; the foreground one is focused.
using Tizen.Applications;

namespace Tizen.TV.Application
{
    public static class AulAPIExtension
    {
        public static int AulAppGetStatus(string appId)
        {
            if (string.IsNullOrEmpty(appId))
            {
                return -1;
            }
            if (AppManagerExtension.GetFocusedAppId() == appId)
            {
                return 2;
            }
            return ApplicationManager.IsRunning(appId) ? 4 : -1;
        }
    }
}
