/*
 * Keeps cached copies of four TV accessibility settings: high contrast, enlarge, UI scale factor
 * and UI transparency. The single shared instance reads each one when it is constructed, then
 * registers native change callbacks that reread the value. High contrast and enlarge come from
 * system settings keys whose integer values are treated as booleans, while scale and transparency
 * come from vconf string and integer keys. The enlarge, scale and transparency callbacks raise
 * their events only when the new value differs from the cached one. Dispose unregisters all four
 * callbacks before handing off to the base disposal.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using static Tizen.TV.System.Vconf;
using static Tizen.TV.System.Information.SystemSettings;
using static Tizen.Log;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class used to manage accessibility .
    /// </summary>
    internal class AccessibilityManager : Disposable
    {
        private static readonly Tizen.TV.System.Information.SystemSettingsKey highContrastKey
            = Tizen.TV.System.Information.SystemSettingsKey.AccessibilityHighContrastState; //10059
        private static readonly Tizen.TV.System.Information.SystemSettingsKey enlargeKey
            = Tizen.TV.System.Information.SystemSettingsKey.AccessibilityEnlargeValue; //10058

        private static readonly string uiScaleKey = "db/uifw/uisize";
        private static readonly string uiTransparencyKey = "db/uifw/ui_transparency";

        /// <summary>
        /// Built during static initialization of the type, so its constructor reads the settings
        /// and registers the callbacks when the class is first used; Instance returns this object.
        /// </summary>
        private static readonly AccessibilityManager instance = new AccessibilityManager();

        private EventHandler highContrastChangedEventHandler;
        private EventHandler enlargeChangedEventHandler;
        private EventHandler UIScaleChangedEventHandler;
        private EventHandler<int> UITransparencyChangedEventHandler;

        private bool highContrast;
        private bool enlarge;
        /// <summary>
        /// Stays at 1.0 when enlarge is on at construction, because the constructor skips reading
        /// the scale key in that case.
        /// </summary>
        private float uiScaleFactor = 1.0f;
        /// <summary>
        /// Overwritten by the constructor's read of the transparency key.
        /// </summary>
        private int uiTransparency = 100;

        /// <summary>
        /// Holding the delegates in fields keeps them reachable for as long as native code has them
        /// registered.
        /// </summary>
        private Tizen.TV.System.Information.system_settings_changed_cb highContrastChangedCallback;
        private Tizen.TV.System.Information.system_settings_changed_cb enlargeChangedCallback;
        private Tizen.TV.System.Vconf.VconfCallBack uiScaleChangedCallback;
        private Tizen.TV.System.Vconf.VconfCallBack uiTransparencyChangedCallback;

        /// <summary>
        /// Maps the vconf scale names to factors; for example "small" gives 0.75.
        /// </summary>
        private readonly Dictionary<string, float> scaleDic = new Dictionary<string, float>
        {
            {"normal", 1.0f},
            {"small", 0.75f},
            {"exSmall", 0.625f}
        };

        public AccessibilityManager()
        {
            highContrast = GetVconfBool(highContrastKey);
            enlarge = GetVconfBool(enlargeKey);
            // With enlarge on, the scale key is not read here, though OnUIScaleFactorChanged still
            // caches later changes.
            if (!enlarge)
            {
                uiScaleFactor = GetUIScaleFactor();
            }
            uiTransparency = GetVconfInt(uiTransparencyKey);
            Info("TV.NUI.Component", "highContrast = " + highContrast + ", enlarge = " + enlarge +
                ", uiScaleFactor = " + uiScaleFactor + ", uiTransparency = " + uiTransparency);

            highContrastChangedCallback = new Tizen.TV.System.Information.system_settings_changed_cb(OnHighContrastChanged);
            enlargeChangedCallback = new Tizen.TV.System.Information.system_settings_changed_cb(OnEnlargeChanged);
            uiScaleChangedCallback = new VconfCallBack(OnUIScaleFactorChanged);
            uiTransparencyChangedCallback = new VconfCallBack(OnUITransparencyChanged);

            // Registration comes after all initial reads, so the cached fields are filled before
            // any callback can run.
            SetChangedCb(highContrastKey, highContrastChangedCallback, IntPtr.Zero);
            SetChangedCb(enlargeKey, enlargeChangedCallback, IntPtr.Zero);
            NotifyKeyChanged(uiScaleKey, uiScaleChangedCallback, IntPtr.Zero);
            NotifyKeyChanged(uiTransparencyKey, uiTransparencyChangedCallback, IntPtr.Zero);
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Guards against a second Dispose, which would otherwise unregister the callbacks
            // twice.
            if (disposed)
                return;

            // Each callback is unregistered before its delegate field is cleared, so native code
            // never holds a delegate that is no longer referenced.
            UnsetChangedCb(highContrastKey);
            highContrastChangedCallback = null;
            UnsetChangedCb(enlargeKey);
            enlargeChangedCallback = null;
            IgnoreKeyChanged(uiScaleKey, uiScaleChangedCallback);
            uiScaleChangedCallback = null;
            IgnoreKeyChanged(uiTransparencyKey, uiTransparencyChangedCallback);
            uiTransparencyChangedCallback = null;

            base.Dispose(type);
        }

        /// <summary>
        /// Gets the instance of this class.
        /// </summary>
        public static AccessibilityManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Get whether highContrast status, this property returns true if the highContrast status is on, otherwise returns false.
        /// </summary>
        public bool HighContrast
        {
            get
            {
                return this.highContrast;
            }
        }

        /// <summary>
        /// An event emitted when highContrast status is changed.
        /// </summary>
        public event EventHandler HighContrastChanged
        {
            add
            {
                highContrastChangedEventHandler += value;
            }
            remove
            {
                highContrastChangedEventHandler -= value;
            }
        }

        private void OnHighContrastChanged(Tizen.TV.System.Information.SystemSettingsKey key, IntPtr userData)
        {
            // Unlike the other handlers, this one does not compare with the cached value, so
            // subscribers are notified on every callback, even when the value is unchanged.
            highContrast = GetVconfBool(highContrastKey);
            Error("TV.NUI.Component", "highContrast = " + highContrast);
            highContrastChangedEventHandler?.Invoke(this, null);
        }

        /// <summary>
        /// Get whether enlarge status, this property returns true if the enlarge status is on, otherwise returns false.
        /// </summary>
        public bool Enlarge
        {
            get
            {
                return this.enlarge;
            }
        }

        /// <summary>
        /// An event emitted when enlarge status is changed.
        /// </summary>
        public event EventHandler EnlargeChanged
        {
            add
            {
                enlargeChangedEventHandler += value;
            }
            remove
            {
                enlargeChangedEventHandler -= value;
            }
        }

        private void OnEnlargeChanged(Tizen.TV.System.Information.SystemSettingsKey key, IntPtr userData)
        {
            bool status = GetVconfBool(enlargeKey);
            // Repeated notifications that carry the same value are ignored, so EnlargeChanged
            // fires only on a real transition.
            if (status == enlarge)
                return;

            enlarge = status;
            Info("TV.NUI.Component", "enlarge = " + enlarge);
            enlargeChangedEventHandler?.Invoke(this, null);
        }

        /// <summary>
        /// An event emitted when the ui scale factor is changed.
        /// </summary>
        public event EventHandler ScaleFactorChanged
        {
            add
            {
                UIScaleChangedEventHandler += value;
            }
            remove
            {
                UIScaleChangedEventHandler -= value;
            }
        }

        private void OnUIScaleFactorChanged(IntPtr node, IntPtr userData)
        {
            float factor = GetUIScaleFactor();
            // Exact float compare works because GetUIScaleFactor only returns the fixed values
            // from scaleDic or 1.0.
            if (uiScaleFactor == factor)
                return;

            uiScaleFactor = factor;
            Info("TV.NUI.Component", "uiScaleFactor = " + uiScaleFactor);

            // The cache is updated even while enlarge is on, but the event is suppressed. For
            // example, with enlarge on and the key going from "normal" to "small", uiScaleFactor
            // becomes 0.75 and ScaleFactorChanged is not raised.
            if (enlarge)
                return;

            UIScaleChangedEventHandler?.Invoke(this, null);
        }

        /// <summary>
        /// Get the ui scale factor.
        /// </summary>
        public float UIScaleFactor
        {
            get
            {
                return this.uiScaleFactor;
            }
        }

        /// <summary>
        /// Returns the factor for a known scale name, or 1.0 for anything else. That includes the
        /// null that GetVconfString returns on a read failure, since switching on null falls to
        /// default. For example, "exSmall" gives 0.625.
        /// </summary>
        private float GetUIScaleFactor()
        {
            float factor = 0.0f;
            string uiScale = GetVconfString(uiScaleKey);
            switch (uiScale)
            {
                case "normal":
                    factor = scaleDic[uiScale];
                    break;
                case "small":
                    factor = scaleDic[uiScale];
                    break;
                case "exSmall":
                    factor = scaleDic[uiScale];
                    break;
                default:
                    factor = 1.0f;
                    break;
            }
            return factor;
        }

        /// <summary>
        /// An event emitted when the ui transparency is changed.
        /// </summary>
        public event EventHandler<int> UITransparencyChanged
        {
            add
            {
                UITransparencyChangedEventHandler += value;
            }
            remove
            {
                UITransparencyChangedEventHandler -= value;
            }
        }

        private void OnUITransparencyChanged(IntPtr node, IntPtr userData)
        {
            int transparency = GetVconfInt(uiTransparencyKey);
            // Only a real change updates the cache and notifies subscribers.
            if (uiTransparency == transparency)
                return;

            uiTransparency = transparency;
            // The new transparency is passed as the event argument, so handlers don't need to read
            // UITransparency.
            UITransparencyChangedEventHandler?.Invoke(this, transparency);
        }

        /// <summary>
        /// Get the ui transparency.
        /// </summary>
        public int UITransparency
        {
            get
            {
                return this.uiTransparency;
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the vconf read raises an exception, after logging
        /// the message.
        /// </summary>
        private static string GetVconfString(string key)
        {
            string result = string.Empty;
            try
            {
                result = Tizen.TV.System.Vconf.GetString(key);
            }
            catch (Exception e)
            {
                Error("TV.NUI.Component", "Vconf " + key + " get error, error type is " + e.Message);
                return null;
            }
            return result;
        }

        /// <summary>
        /// A nonzero error code is only logged, not thrown; the result is true exactly when the
        /// read value is nonzero.
        /// </summary>
        private bool GetVconfBool(Tizen.TV.System.Information.SystemSettingsKey key)
        {
            int value = 0;
            int error = GetValueInt(key, out value);
            if (error != 0)
            {
                Error("TV.NUI.Component", "Vconf " + key + " get error, error type is " + error);
            }
            return value != 0;
        }

        /// <summary>
        /// The error code is only logged and there is no fallback; whatever the read wrote to
        /// result is returned.
        /// </summary>
        private static int GetVconfInt(string key)
        {
            int result;
            int error = Tizen.TV.System.Vconf.GetInt(key, out result);
            if (error != 0)
            {
                Error("TV.NUI.Component", "Vconf " + key + " get error, error type is " + error);
            }
            return result;
        }
    }
}
