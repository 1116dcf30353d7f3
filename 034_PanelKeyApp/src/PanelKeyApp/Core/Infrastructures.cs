using System;
using System.Collections.Generic;
using PanelKeyApp.Core.Shared;

namespace PanelKeyApp.Core.Infrastructures
{
    /// <summary>Log sink of the app; TraceBegin/TraceEnd mark the calling method.</summary>
    public interface ILogger
    {
        void Info(string message, [System.Runtime.CompilerServices.CallerMemberName] string caller = "");
        void Warn(string message, [System.Runtime.CompilerServices.CallerMemberName] string caller = "");
        void Error(string message, [System.Runtime.CompilerServices.CallerMemberName] string caller = "");
        void TraceBegin([System.Runtime.CompilerServices.CallerMemberName] string caller = "");
        void TraceEnd([System.Runtime.CompilerServices.CallerMemberName] string caller = "");
    }

    /// <summary>A one-shot timer: Create sets its interval and callback, Start (re)starts it.</summary>
    public interface ITimer
    {
        void Create(uint intervalInMs, Action onTimeOut);
        void Start();
        void Stop();
        void Destroy();
    }

    public interface ITtsService
    {
        void Create();
        void Destroy();
        void Read(string text);
        void Stop();
    }

    public interface INavigation
    {
        void SwitchTo(string pageName);
        void OpenToast(string text, uint durationInSeconds);
        void CloseToast();
        bool IsGotoPrevMenu();
        void SetGotoPrevMenu(bool value);
    }

    public interface ISourceManager
    {
        void PrepareSourceData();
        bool CanSwitchToNextSource();
        void SwitchToNextSource();
        bool IsPCSource();
        bool IsDPSource();
        bool IsExternalSource();
        bool IsTVPlusAvailable();
    }

    /// <summary>Device facts and actions of the TV the pages and view models use.</summary>
    public interface ISystemInfoManager
    {
        bool IsFiveWay();
        bool IsPanelKeyLocked();
        bool IsSero();
        bool IsSignage();
        bool IsFlip();
        bool IsSmartMonitor();
        bool IsNonSmartMonitor();
        bool IsRemoteLess();
        bool IsAndroidOnTizen();
        bool IsBackPanelKey();
        bool IsGameScreenMonitor();
        bool IsAOTKidMode();
        bool IsOsdDisplaying();
        bool IsWindowPortrait();
        bool IsTtsOn();
        bool IsTVPlusAvailable();
        bool CanChangeChannel();
        ScreenRotationDegree GetScreenRotationDegree();
        void PrepareSourceData();
        bool CanSwitchToNextSource();
        void SwitchToNextSource();
        void SendKey(PanelKeyId keyId);
        void SendKeyPress(PanelKeyId keyId);
        void SendKeyRelease(PanelKeyId keyId);
        void LaunchHomeApp();
        void LaunchSettingApp();
        void LaunchSourceApp();
        bool LaunchGameSettingApp();
        void LaunchEyeSaverModeApp();
        void LaunchKidModeNA();
        bool UnlockPanelKey();
        void QuitApp();
        string PanelKeyDeviceName();
    }
}
