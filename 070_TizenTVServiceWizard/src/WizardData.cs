/*
 * Static read-only access to wizard state for other components. Most getters return one property
 * of the shared WizardContext singleton. The page map comes from WizardPageManager. The real start
 * page comes straight from Vconf, and the reverse flag comes from WizardConfigUtil. Several
 * getters return fixed values and read no state at all: false for step visibility and mobile OOBE
 * status, an empty string for the mobile OOBE version and background image, and a new empty
 * Bundle. The two list getters always return true, whatever the out value holds.
 */
using System.Collections.Generic;
using System.Text;
using Tizen.TV.Service.Wizard.Core;
using Tizen.TV.Service.Wizard.Core.Utils;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.Applications;

namespace Tizen.TV.Service.Wizard
{
    public class WizardData
    {
        static public bool GetPageList(out Dictionary<string, IWizardProdPage> data)
        {
            data = Singleton<WizardPageManager>.GetInstance().GetPageList();
            return true;
        }

        public static bool GetAllPageListFromJson(out List<string> data)
        {
            // @cond
            data = Singleton<WizardContext>.GetInstance().AllPageListFromJson;
            // @endcond
            return true;
        }

        static public int GetWizardType()
        {
            // The WizardType enum is cast to its integer value, so callers compare against numbers
            // rather than enum names.
            return (int)Singleton<WizardContext>.GetInstance().WizardType;
        }

        static public string GetCurrentPageName()
        {
            return Singleton<WizardContext>.GetInstance().CurrentPageName;
        }

        static public string GetBeforePageName()
        {
            return Singleton<WizardContext>.GetInstance().BeforePageName;
        }

        static public int GetCurrentStepNum()
        {
            return Singleton<WizardContext>.GetInstance().CurrentStepNum;
        }

        static public int GetTotalStepCount()
        {
            return Singleton<WizardContext>.GetInstance().TotalStepCount;
        }

        static public string GetStartPageParameter()
        {
            return Singleton<WizardContext>.GetInstance().StartPageParam;
        }

        static public string GetLauncherApp()
        {
            return Singleton<WizardContext>.GetInstance().Launcher;
        }

        static public Bundle GetLauncherBundle()
        {
            // A new, empty Bundle is created on each call. No launcher data is put into it.
            return new Bundle();
        }

        static public string GetFirstPageName()
        {
            return Singleton<WizardContext>.GetInstance().FirstPageName;
        }

        //To resume wizard to a specific page before boot process terminated
        static public string GetRealStartPageName()
        {
            // Read from Vconf on every call rather than cached in WizardContext, so the result is
            // the key's value at the time of the call.
            string page = Vconf.GetString("memory/wizard/wizard_real_start_page");
            return page;
        }

        static public bool IsStepVisible()
        {
            return false;
        }

        static public bool IsReversed()
        {
            // Unlike most getters, this one goes to WizardConfigUtil rather than WizardContext.
            return WizardConfigUtil.IsReversed();
        }

        static public bool IsOOBERestarted()
        {
            return Singleton<WizardContext>.GetInstance().OOBERestarted;
        }

        static public bool IsMobileOOBEStaus()
        {
            return false;
        }

        static public string GetMobileOOBEVersion()
        {
            return "";
        }

        static public string GetWizardBGImgName()
        {
            return "";
        }

        static public string GetBGMPath()
        {
            return Singleton<WizardContext>.GetInstance().BGMPath;
        }

        static public string GetURI()
        {
            return Singleton<WizardContext>.GetInstance().JsonUri;
        }
    }
}
