using System;

namespace Tizen.TV.System.Information
{
    /// <summary>
    /// The system settings keys callers read and write, under each name callers use.
    /// </summary>
    public enum SystemSettingsKey
    {
        LocaleCountry = 1,
        LocaleLanguage = 2,
        Language = LocaleLanguage,
        LocaleDisplayLanguage = 3,
        LocationCountry = 4,
        AccessibilityTtsEnabled = 5,
        TtsIsOn = AccessibilityTtsEnabled,
        TtsState = AccessibilityTtsEnabled,
        HighContrast = 6,
        AccessibilityHighContrastState = HighContrast,
        AccessibilityEnlargeValue = 7,
        NotificationCount = 8,
        TIZENIDMANAGER_INITIALIZED = 9,
        FIRST_BOOT_COMPLETED = 10,
        DefaultDisclaimerAgree = 11,
        MenuEasySetupWizardRunningStep = 12,
        TizenSysInfoFirstScreenPackageName = 13,
        FirstScreenType = 14,
        PushFCMToken = 15,
        TwinTvLastSourceAddbox = 16,
        MemoryMycontentsPreloading = 17,
        MyContentsPreloading = MemoryMycontentsPreloading,
        MyContentsStatus = 18,
        SceneThemeMycontentsStatus = 19,
        SceneLastServing = 20,
        LastService = 21,
        CurrentSource = 22,
        KeySourceAudiodata = 23,
        ContentPlayingInfo = 24,
        PersonalizationContentPlayingInfo = ContentPlayingInfo,
        MultiviewMode = 25,
        TvInputPin1 = 26,
    }

    /// <summary>Called with the key whose value changed.</summary>
    [global::System.Runtime.InteropServices.UnmanagedFunctionPointer(global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void system_settings_changed_cb(SystemSettingsKey key, IntPtr userData);

    /// <summary>The runtime information keys named by the runtime-info interop.</summary>
    public enum RuntimeInfoKeyE { }

    /// <summary>USB device classes, under each name callers use.</summary>
    public enum UsbClassE
    {
        Ptp = 6,
        MassStorage = 8,
        Storage = MassStorage,
    }

    public enum FsTypeE { }

    public enum DiskTypeE { }

    public enum UsbMassStorageStateE { }

    public enum UsbPortUpstream { }
}
