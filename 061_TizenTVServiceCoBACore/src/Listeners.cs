using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>Hears component events (pre: may claim the event; post: after it) and notifications (ComponentObserver).</summary>
    public interface IComponentListener
    {
        bool OnCompPreCondition(CompEventType eventType, object obj);

        void OnCompPostCondition(CompEventType eventType, object obj);

        void OnCompNotify(CompNotifyType notifyType, object obj);
    }

    /// <summary>The entry of a component DLL: it adds its component classes to the version manager.</summary>
    public interface IComponentFactory
    {
        bool GetComponents(ref ComponentVersionManager cvm);
    }

    /// <summary>Hears every launcher change with its full event args (AppListManager).</summary>
    public interface ILauncherChange
    {
        void OnLauncherChanged(LauncherChangedEventArgs arg);
    }

    /// <summary>Preview data of a watched id changed (PreviewManager).</summary>
    public interface IContentStatusListener
    {
        void OnUpdate(string id);
    }

    /// <summary>A web app's state changed (WebAppCommon).</summary>
    public interface IChangedWebAppListener
    {
        void OnChangedUSBApp(string storeId, bool isExist);

        void OnChangedLockApp(string storeId, bool isLocked);

        void OnChangedSetupPreview(string storeId);

        void OnWASIconUpdated();
    }

    /// <summary>Smart Hub reset: the listed ids are kept.</summary>
    public interface IReset
    {
        void OnReset(List<string> list);
    }

    /// <summary>A setup preview source (SetupPreviewHandler).</summary>
    public interface ISetupPreview
    {
        bool HasSetupPreview { get; }
    }
}

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>What changed in the TV service list.</summary>
    public class ServiceListChangedEventArgs : global::System.EventArgs
    {
        public ServiceListChangedEventArgs(int totalServiceData = 0, int liveTVServiceCount = 0)
        {
            TotalServiceData = totalServiceData;
            LiveTVServiceCount = liveTVServiceCount;
        }

        /// <summary>Number of services in the list after the change.</summary>
        public int TotalServiceData { get; }

        /// <summary>Number of broadcast (RF) services among them.</summary>
        public int LiveTVServiceCount { get; }
    }

    public interface IServiceListChangedListener
    {
        void OnServiceListChanged(ServiceListChangedEventArgs args);
    }

    /// <summary>A TV service signal arrived (TVSSignalSubscriber).</summary>
    public interface ITvsSignalListener
    {
        void OnTvsSignalReceived(SignalType type);
    }

    /// <summary>A TV service signal listener that also takes the signal's profile, screen and data.</summary>
    public interface ITvsSignalEventListener : ITvsSignalListener
    {
        void OnTvsSignalReceivedWithSignalData(SignalType type, Profile profile, ushort screenId, SignalData signalData);
    }

    /// <summary>The operator's TV key was enabled or disabled (TVKeyManager).</summary>
    public interface ITVKeyStatusListener
    {
        void OnTVKeyStatusChanged(bool isEnabled);
    }

    /// <summary>A source became, or stopped being, the current one (CurrentSourceMonitor).</summary>
    public interface ICurrentSource
    {
        void OnCurrentSourceChanged(bool changed);
    }

    /// <summary>The set-top box (MBR) state changed (MbrManager).</summary>
    public interface IMbrStateChangedListener
    {
        void OnMbrStateChanged(MbrStateChangedEventArgs eventArgs);
    }

    public interface IHybridcastEventListener
    {
        void OnHybridcastEvent(HybridcastEventArgs args);
    }

    /// <summary>Handles a voice-assistant action (BixbyManager).</summary>
    public interface IBixbyHandler
    {
        void OnBixbyAction(BixbyActionRequestEventArgs args);
    }

    /// <summary>Methods of the voice-assistant client that BixbyManager calls by reflection.</summary>
    internal enum BixbyMethods
    {
        CompleteApplicationStateRequestHandler,
        CompleteExecutionRequestHandler,
        Dispose,
    }
}

namespace Tizen.TV.Service.CoBA.Core.Util
{
    /// <summary>The terms (disclaimer) agreement changed (Disclaimer).</summary>
    public interface IDisclaimerChangedListener
    {
        void OnDisclaimerChanged(object arg);
    }
}
