// The wizard's public API for page plug-ins (own code, written from its callers in this part): the page
// interfaces, the page-control entry points that pages call, the enums they exchange and the plug-in factory
// delegate.
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.Wizard
{
    /// <summary>Direction of a page move.</summary>
    public enum PageMovingDirections
    {
        Next,
        Previous,
        Start,
        Jump,
    }

    /// <summary>The wizard's setup types (one per launch "type"); None for a type the wizard does not know.</summary>
    public enum SetupTypes
    {
        None = 0,
        OOBE,
        Initial,
        MobileInitial,
        SmartHub,
        NetworkTerms,
        TV,
        Hotplug,
        AudioTroubleShooting,
        VideoTroubleShooting,
        Terms,
        Sso,
        SsoAlone,
        FullSso,
        UniversalRemote,
        Network,
        Channel,
        ChannelScan,
        Provider,
        LiteMvpd,
        DirectAccess,
        EasyConnect,
        AiSpeaker,
        AiSpeakerMenu,
        AiSpeakerError,
        EnterpriseEnrollment,
        VoiceOnboarding,
        VoiceOnboardingVoiceId,
        OsuTerms,
        PrivacychoiceTerms,
        ProviderRecommend,
        ZeroConfiguration,
        Sample,
        Sample_Hybrid1,
        Sample_Hybrid2,
    }

    /// <summary>The name callers compare a wizard type against: UNKNOWN is the type before one is set.</summary>
    public static class WizardType
    {
        public const SetupTypes UNKNOWN = SetupTypes.None;
    }

    /// <summary>The wizard's own on-screen objects that pages may show, hide or restyle.</summary>
    public enum Components
    {
        IndicatorAll,
        StepIndicator,
        SkipText,
        PreviousButton,
        NextButton,
        DimmingBG,
        DeveloperInfo,
        BGImage,
        PillarboxImage,
    }

    public enum ComponentControls
    {
        Show,
        Hide,
        CustomTextSet,
        CustomTextUnset,
        CustomColorSet,
        CustomColorUnset,
    }

    public enum BGMControls
    {
        Stop,
    }

    public enum PauseTerminationTypes
    {
        Default,
        NotTerminated,
    }

    public enum MobileConnectionStatuses
    {
        Unconnected,
        EasySetup,
        IoTCloud,
        Delaying,
    }

    public enum MobileUnConntionReasons
    {
        None,
        TVBackKey,
        MobileBackKey,
        EasySetupPINFailed,
        IoTCloudFailed,
    }

    /// <summary>Owner and component shown in the developer-info label.</summary>
    public struct DeveloperInfos
    {
        public string Owner;
        public string MainComponent;
        public string SubComponent;
    }

    /// <summary>One usage event (the JSON of the "send_kpi" command has the same field names).</summary>
    public class KpiData
    {
        public string event_name;
        public string category_name;
        public string value_string;
        public string service_name;

        public KpiData()
        {
        }

        public KpiData(string event_name, string category_name, string value_string, string service_name)
        {
            this.event_name = event_name;
            this.category_name = category_name;
            this.value_string = value_string;
            this.service_name = service_name;
        }
    }

    /// <summary>Creates a plug-in's activity; registered by the plug-in's factory in a WizardActivityVersionManager.</summary>
    public delegate WizardActivity DelegateFork();

    /// <summary>A wizard page on the TV.</summary>
    public interface IWizardProdPage
    {
        string ActivityId { get; }
        string PageName { get; }
        Layout PageLayout { get; }
        void OnCreate();
        void OnDestroy();
        void OnPrepare(PageMovingDirections direction);
        void OnShow(PageMovingDirections direction);
        void OnHide(PageMovingDirections direction);
        bool WhetherActivity();
        bool WhetherSkip(PageMovingDirections direction);
        void OnWizardObjectClick(Components obj);
        void OnPageChanged(string curPage, string prePage);
        void OnPagePassed(List<string> passedpage, PageMovingDirections direction);
        void DeveloperInfo(ref DeveloperInfos info);
        void OnPageMessage(string from, string message, ref string reply);
    }

    /// <summary>The phone-assisted side of a wizard page.</summary>
    public interface IWizardMobilePage
    {
        string PageName { get; }
        void OnStepChangedForMobile(string curStep, string preStep, PageMovingDirections direction);
        void OnMobileConnected(MobileConnectionStatuses status);
        void OnMobileUnConnected(string mobileName, MobileUnConntionReasons reason = MobileUnConntionReasons.None);
        void OnMobileDelaying(string mobileName);
        bool WhetherActivityForMobile();
        bool WhetherSkipForMobile(PageMovingDirections direction);
        void OnMessageFromMobile(string message);
    }

    /// <summary>What the page command bus (WizardCommandManager) asks of the wizard.</summary>
    public interface IWizardPageControlListener
    {
        void GotoNextPage();
        void GotoPrevPage();
        void GotoStartPage();
        void GotoSpecificPage(string targetPageName);
        void ExitApp();
        void RestructOrderedPage();
        void ControlObject(Components obj, ComponentControls control, string custom = "");
        void ControlBGM(BGMControls control);
        void SendKPILog(string message);
        void SendMessageToMobile(string message);
        void SetPauseExitStatus(PauseTerminationTypes status);
        void ReloadActivity(string pacakgeid = "");
    }

    /// <summary>
    /// Page moves requested by pages: each is sent as the wizard's command on the CoBA command bus
    /// (WizardCommandManager handles it).
    /// </summary>
    public static class WizardPageControl
    {
        public static void GotoNextPage()
        {
            ServiceManager.GetInstance().InvokeService("go_to_next_page", null, null);
        }

        public static void GotoPrevPage()
        {
            ServiceManager.GetInstance().InvokeService("go_to_prev_page", null, null);
        }

        public static void GotoStartPage()
        {
            ServiceManager.GetInstance().InvokeService("go_to_start_page", null, null);
        }

        public static void GotoSpecificPage(string targetPageName)
        {
            var param = new Newtonsoft.Json.Linq.JObject { ["targetPageName"] = targetPageName };
            ServiceManager.GetInstance().InvokeService("go_to_specific_page",
                new Dictionary<string, string> { { "param", param.ToString(Newtonsoft.Json.Formatting.None) } }, null);
        }
    }
}
