using System.Collections.Generic;
using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.Core.Shared;

namespace PanelKey.Tests
{
    /// <summary>A device for the pages: flags set by the test, actions recorded.</summary>
    internal class FakeSystem : ISystemInfoManager, INavigation, ILogger, ITtsService
    {
        public bool FiveWay, Locked, Sero, Signage, RemoteLess, Osd, Channel = true;
        public readonly List<string> Calls = new List<string>();

        public bool IsFiveWay() => FiveWay;
        public bool IsPanelKeyLocked() => Locked;
        public bool IsSero() => Sero;
        public bool IsSignage() => Signage;
        public bool IsFlip() => false;
        public bool IsSmartMonitor() => false;
        public bool IsNonSmartMonitor() => false;
        public bool IsRemoteLess() => RemoteLess;
        public bool IsAndroidOnTizen() => false;
        public bool IsBackPanelKey() => false;
        public bool IsGameScreenMonitor() => false;
        public bool IsAOTKidMode() => false;
        public bool IsOsdDisplaying() => Osd;
        public bool IsWindowPortrait() => false;
        public bool IsTtsOn() => false;
        public bool IsTVPlusAvailable() => false;
        public bool CanChangeChannel() => Channel;
        public ScreenRotationDegree GetScreenRotationDegree() => ScreenRotationDegree.Angle0;
        public void PrepareSourceData() => Calls.Add("prepare");
        public bool CanSwitchToNextSource() => true;
        public void SwitchToNextSource() => Calls.Add("next source");
        public void SendKey(PanelKeyId keyId) => Calls.Add("key " + keyId);
        public void SendKeyPress(PanelKeyId keyId) => Calls.Add("press " + keyId);
        public void SendKeyRelease(PanelKeyId keyId) => Calls.Add("release " + keyId);
        public void LaunchHomeApp() => Calls.Add("home");
        public void LaunchSettingApp() => Calls.Add("settings");
        public void LaunchSourceApp() => Calls.Add("source app");
        public bool LaunchGameSettingApp() => false;
        public void LaunchEyeSaverModeApp() => Calls.Add("eye saver");
        public void LaunchKidModeNA() => Calls.Add("kid NA");
        public bool UnlockPanelKey() => false;
        public void QuitApp() => Calls.Add("quit");
        public string PanelKeyDeviceName() => "5-way function";

        public void SwitchTo(string pageName) => Calls.Add("page " + pageName);
        public void OpenToast(string text, uint durationInSeconds) => Calls.Add("toast " + text);
        public void CloseToast() { }
        private bool prev;
        public bool IsGotoPrevMenu() => prev;
        public void SetGotoPrevMenu(bool value) => prev = value;

        public void Info(string message, string caller = "") { }
        public void Warn(string message, string caller = "") { }
        public void Error(string message, string caller = "") { }
        public void TraceBegin(string caller = "") { }
        public void TraceEnd(string caller = "") { }

        public void Create() { }
        public void Destroy() { }
        public void Read(string text) => Calls.Add("tts " + text);
        public void Stop() { }
    }
}
