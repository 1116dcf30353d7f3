using VirtualRemoteControl.Core.Shared;

namespace VirtualRemoteControl.Core.Infrastructures
{
    /// <summary>
    /// Device settings and state the pads read, and the requests they make of the system.
    /// </summary>
    public interface ISystemInfoManager
    {
        void RequestHide();
        void LaunchQuicklaunchAPP();
        void NotifyControlUIVisiableStatus(ControlUIVisibleStatus status);

        bool IsSupportSecret();
        bool IsSoftKeySafetyLock();
        bool IsTouchControl();
        bool IsTTXSupport();
        bool IsHighContrast();
        bool IsMhegRunning();
        bool IsValsalin();
        bool IsRegionEU();
        bool IsRegionKRUS();
        string GetFullScreenAppId();
        SmartControlType GetSmartControlType();

        void CheckAovMode();
        void CheckCecHasActiveSource();
        SourceKind GetCurrentSourceKind();

        ContentPageOrientation GetOrientation();
        void SetOrientation(ContentPageOrientation orientation);

        bool IsFirstLaunch();
        void InitializeFirstLaunchStatus(bool isFirstLaunch);
        bool GetSkipDone();
        void InitializeSkipDone(bool isSkipDone);
        bool GetSkipTts();
        void InitializeSkipTts(bool isSkipTts);
    }
}
