using System;
using System.Collections.Generic;
using VirtualRemoteControl.Core.Infrastructures;
using VirtualRemoteControl.Core.Shared;

namespace Remote.Tests
{
    // The platform side of the remote's core (079 implements it on the TV): records what the view
    // models ask of it.
    class FakeServices : IServiceManager, ILogger, ISystemInfoManager, IVirtualKeyManager, ITtsService, IKPILogger, IVConfSaver, IAudioFeedbackManager, ITimer
    {
        public readonly List<object> Sent = new List<object>();
        public readonly List<string> Spoken = new List<string>();
        public readonly List<uint> TimerRestarts = new List<uint>();
        public int HideRequests;
        public HideReason LastHideReason;
        public bool SupportSecret, SoftKeySafetyLock, SkipDone;

        public ILogger Logger => this;
        public ISystemInfoManager SystemInfoManager => this;
        public IVirtualKeyManager VirtualKeyManager => this;
        public ITtsService TtsService => this;
        public IKPILogger KPILogger => this;
        public IVConfSaver VConfSaver => this;
        public IAudioFeedbackManager AudioFeedbackManager => this;

        public void Info(string message = "") { }
        public void Warn(string message) { }
        public void Error(string message) { }
        public void TraceBegin() { }
        public void TraceEnd() { }

        public void SendVKForMenuItemId(MenuItemId menuItemId, bool ungrab = false) => Sent.Add(ungrab ? (menuItemId, true) : menuItemId);
        public void SendVKForControlUIKey(ControlUIKeyId keyId, bool ungrab = false) => Sent.Add(keyId);
        public void SendVKForLFDScreenLock() => Sent.Add("LFDScreenLock");

        public void RequestHide() => HideRequests++;
        public void LaunchQuicklaunchAPP() { }
        public void NotifyControlUIVisiableStatus(ControlUIVisibleStatus status) { }
        public bool IsSupportSecret() => SupportSecret;
        public bool IsSoftKeySafetyLock() => SoftKeySafetyLock;
        public bool IsTouchControl() => true;
        public bool IsTTXSupport() => false;
        public bool IsHighContrast() => false;
        public bool IsMhegRunning() => false;
        public bool IsValsalin() => false;
        public bool IsRegionEU() => false;
        public bool IsRegionKRUS() => false;
        public string GetFullScreenAppId() => "";
        public SmartControlType GetSmartControlType() => SmartControlType.SAMRT_CONTROL;
        public void CheckAovMode() { }
        public void CheckCecHasActiveSource() { }
        public SourceKind GetCurrentSourceKind() => SourceKind.UNKONW;
        public ContentPageOrientation GetOrientation() => ContentPageOrientation.Landscape;
        public void SetOrientation(ContentPageOrientation orientation) { }
        public bool IsFirstLaunch() => false;
        public void InitializeFirstLaunchStatus(bool isFirstLaunch) { }
        public bool GetSkipDone() => SkipDone;
        public void InitializeSkipDone(bool isSkipDone) => SkipDone = isSkipDone;
        public bool GetSkipTts() => false;
        public void InitializeSkipTts(bool isSkipTts) { }

        public bool IsTtsOn() => true;
        public void Read(string text) => Spoken.Add(text);
        public void Stop() { }

        public SourceKind Source { get; set; }
        public void SetLayoutShowType(CategoryKind category, LayoutKind layout, ShowReason showReason) { }
        public void SetHideReason(HideReason hideReason, bool isDone = false, int durationInSeconds = 0, MenuItemId menuItemId = MenuItemId.kUnknown) => LastHideReason = hideReason;
        public void SendEV001Show() { }
        public void SendEV002Hide() { }
        public void ClearKpiLogger() { }

        public void SetVirtualRemoteState(CategoryKind category, LayoutKind layout, bool visible) { }
        public void PlaySoundForNavigation() { }
        public void PlaySoundForSelect() { }

        public void Create(uint ms, Action timeoutHandler) { }
        public void Destroy() { }
        public void ReStart(uint ms) => TimerRestarts.Add(ms);
    }
}
