/*
 * Starts the loading-screen app org.tizen.wizard-loading with no extra data, and marks loading as
 * finished through WizardFileUtil.MakeLoadingFinishFlag.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Wizard.Core.Utils;

namespace Tizen.TV.Service.Wizard.Core
{
    internal sealed class WizardLoadingManager : Singleton<WizardLoadingManager>
    {
        public void LaunchLoading()
        {
            WizardLauncherUtil.LaunchApp("org.tizen.wizard-loading", null);
        }

        public void FinishLoading()
        {
            WizardFileUtil.MakeLoadingFinishFlag();
        }
    }
}
