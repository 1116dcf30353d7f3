/*
 * Launches and terminates a single application by id through Tizen app control. SetAppId stores
 * the id, LaunchApp sends a group-mode launch request for it, and TerminateApp finds the running
 * context, terminates it, then clears the id. Failures from either call are caught and logged, not
 * rethrown.
 */
using Tizen.Applications;

namespace Tizen.TV.System.PAM
{
	 class AmbientLauncher
    {
        private string appID;

        public void SetAppId(string appID)
        {
            this.appID = appID;
        }

        public void LaunchApp()
        {
            AppControl appControl = new AppControl
            {
                ApplicationId = appID,
                Operation = AppControlOperations.Default,
                LaunchMode = AppControlLaunchMode.Group,
            };
            
            try
            {
                AppControl.SendLaunchRequest(appControl);
            }
            catch (global::System.Exception e)
            {
                Log.Error(Define.LogTag, "Fail to Launch App err = " + e.Message);
            }

            // This runs after the try block, so it is logged whether or not the launch request
            // threw.
            Log.Info(Define.LogTag, "App Launch : " + appID);
        }

        public void TerminateApp()
        {
            if (appID == null)
            {
                return;
            }

            ApplicationRunningContext context = null;
            try
            {
                context = new ApplicationRunningContext(appID);
                context.Terminate();
            }
            catch (global::System.Exception e)
            {
                Log.Error(Define.LogTag, "Fail to Terminate App err = " + e.Message);
            }
            finally
            {
                // Disposing in finally releases the context even when construction succeeded but
                // Terminate threw.
                context?.Dispose();
            }

            Log.Info(Define.LogTag, "App Terminated : " + appID);

            // Clearing the id turns later TerminateApp calls into early returns until SetAppId is
            // called again.
            appID = null;
        }
    }
}
