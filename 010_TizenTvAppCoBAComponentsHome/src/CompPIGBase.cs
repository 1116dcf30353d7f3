/*
 * Base behaviour for tiles that launch live content and report selection KPIs. A click marks the
 * user data as "click" and stops with a toast if the tile's TV Plus app is missing or still
 * installing. Otherwise it calls the OnSelected hook, which by default launches full screen only
 * for rating- or manually-locked tiles through SelectContent. RegisterEvent subscribes a KPI
 * handler and two parental-lock config keys, and OnExit undoes this through UnregisterEvent. The
 * isValid flag is set in Run and cleared in OnExit, and it gates UI refreshes that were queued to
 * the event manager. SelectKPI events fill a PIGInfo through shared setters plus abstract subclass
 * hooks, and the subclass sends it.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using System.Globalization;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public abstract class CompPIGBase : Component, IConfigBoolListener
    {
        /// <summary>
        /// Read without null checks by selection, focus, config-change and KPI code, so it must be
        /// assigned before any of those callbacks can arrive.
        /// </summary>
        public PIGData tileData;
        /// <summary>
        /// True only between Run and OnExit. Queued refresh lambdas test it when they execute, so a
        /// refresh posted before exit but run after it does nothing.
        /// </summary>
        private bool isValid = false;
        /// <summary>
        /// Keeps a reference to the exact delegate handed to OnNowKPI while it is registered. It is
        /// cleared again on unregister.
        /// </summary>
        private OnNowKPIEventReceived delegateOnNowKPIEventReceived = null;

        private readonly string SELECT_TYPE_CLICK = "click";
        /// <summary>
        /// Also compared against the clickType of incoming SelectKPI events to detect auto-tune
        /// selections.
        /// </summary>
        private readonly string SELECT_TYPE_AUTOTUNE = "autotune";

        public CompPIGBase(Component parent, string classId, string instanceId) : base(parent, classId, instanceId) { }

        public override void Run(int syncCount = 0)
        {
            // Set before base.Run so that refreshes posted while the base run executes pass the
            // isValid check.
            isValid = true;
            base.Run(syncCount);
        }

        public override void OnExit()
        {
            FSLogger.DebugC(ID);
            base.OnExit();
            isValid = false;

            // Called after isValid is cleared, so late KPI or parental-lock callbacks stop being
            // delivered once the component exits.
            UnregisterEvent();
        }

        public override void OnSelected(Element element)
        {
            FSLogger.InfoC("%s1 Selected", ID);
            // The user data is replaced before the base handler runs, so it is already in place
            // during base selection handling.
            Dictionary<string, string> userData = new Dictionary<string, string> { { "SelectType", SELECT_TYPE_CLICK } };
            SetUserData(userData);
            base.OnSelected(element);

            // A true result means a toast was shown, and the tile must not launch.
            if (!CheckExceptionCase())
            {
                OnSelected();
            }
        }

        /// <summary>
        /// Tiles that are not rating- or manually-locked do nothing here. SetTVPlusCallerForClick
        /// runs only when SelectContent actually switched the source.
        /// </summary>
        protected virtual void OnSelected()
        {
            if (tileData.IsRatingLocked() || tileData.IsManualLocked())
            {
                FSLogger.ErrorC("Launch fullscreen for lock contents (%s1)", tileData.ProgramName);

                if (SelectContent())
                {
                    SetTVPlusCallerForClick();
                }
            }
        }

        /// <summary>
        /// Non-TV Plus tiles always return false. TV Plus tiles return true when the app is absent
        /// or mid-install, and both cases show the same toast.
        /// </summary>
        protected bool CheckExceptionCase()
        {
            if (tileData.IsTVPlus)
            {
                if (!SLiveUtil.TVPlusIsInstalled())
                {
                    FSLogger.Error("TVPlus is not installed");
                    SLiveUtil.ShowTVPlusIsNotInstalledToast();
                    return true;
                }
                else if (SLiveUtil.TVPlusIsInstalling())
                {
                    FSLogger.Error("TVPlus is installing");
                    SLiveUtil.ShowTVPlusIsNotInstalledToast();
                    return true;
                }
            }
            return false;
        }

        protected virtual void OnAutoTuned()
        {
            FSLogger.DebugC("%s1 AutoTuned", ID);
            // Queued at normal priority. The user data and the RepeatedAction pre/post conditions
            // apply to CurrentElement as it is when the lambda runs, not when it was posted.
            FSEventManager.Send(data =>
            {
                Dictionary<string, string> userData = new Dictionary<string, string> { { "SelectType", SELECT_TYPE_AUTOTUNE } };
                SetUserData(userData);
                FSLogger.DebugC("Set UserData. %s1", ID);
                Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.RepeatedAction, CurrentElement);
                Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.RepeatedAction, CurrentElement);
            }, priority: FSEventManager.Priority.Normal);
        }

        public override void OnShow()
        {
            base.OnShow();
        }

        public override void OnFocused(Element element)
        {
            FSLogger.DebugC("%s1 Focused", ID);
            base.OnFocused(element);   
            // Records this tile's program name as the content in focus for content KPIs.
            Singleton<ContentKPIManager>.GetInstance().SetContent(this, tileData.ProgramName);
        }

        /// <summary>
        /// changedValue is only logged. A lock-mode change refreshes any locked tile, while a
        /// ratings-free change refreshes only manually-locked tiles.
        /// </summary>
        public void OnChange(BoolKey key, bool changedValue)
        {
            if (key == BoolKey.PARENTAL_LOCK_MODE)
            {
                if (tileData.IsManualLocked() || tileData.IsRatingLocked() || tileData.IsAppLocked())
                {
                    FSLogger.DebugC("[%s1] ParentalLock %s2 -> Update UI", ID, changedValue ? "T" : "F");
                    UpdateViewWithMainThread();
                }
            }
            else if (key == BoolKey.PARENTAL_INPUT_RATINGS_FREE)
            {
                if (tileData.IsManualLocked())
                {
                    FSLogger.DebugC("[%s1] ChannelLock %s2 -> Update UI", ID, changedValue ? "T" : "F");
                    UpdateViewWithMainThread();
                }
            }
        }

        /// <summary>
        /// The default never times out, and subclasses override it to judge progress against the
        /// given UTC time.
        /// </summary>
        public virtual bool IsProgressBarTimeOut(ulong utcTime)
        {
            return false;
        }

        public override string ContentType()
        {
            return "pig";
        }

        /// <summary>
        /// Registration is keyed by ID on the KPI side and by this instance on the config side.
        /// UnregisterEvent removes exactly these three subscriptions.
        /// </summary>
        protected virtual void RegisterEvent()
        {
            delegateOnNowKPIEventReceived = OnNowKPIEventReceived;
            Singleton<OnNowKPI>.GetInstance().RegisterEventHandler(ID, delegateOnNowKPIEventReceived);
            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(BoolKey.PARENTAL_LOCK_MODE, this);
            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(BoolKey.PARENTAL_INPUT_RATINGS_FREE, this);
        }

        protected virtual void UnregisterEvent()
        {
            Singleton<OnNowKPI>.GetInstance().UnregisterEventHandler(ID);
            delegateOnNowKPIEventReceived = null;
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(BoolKey.PARENTAL_LOCK_MODE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(BoolKey.PARENTAL_INPUT_RATINGS_FREE, this);
        }

        protected virtual void SetTVPlusCallerForClick()
        {

        }

        /// <summary>
        /// The isValid check happens on the event thread at execution time, after UpdateElements
        /// and before UpdateItem.
        /// </summary>
        protected void UpdateViewWithMainThread(FSEventManager.Priority priority = FSEventManager.Priority.Normal)
        {
            FSEventManager.Send(obj =>
            {
                FSLogger.DebugC("[%s1] %s2 %s3", ID, FSLogger.GetEnumName(priority), isValid ? "T" : "F");
                if (isValid)
                {
                    UpdateElements();
                    UpdateItem();
                }
            }, priority: priority);
        }

        /// <summary>
        /// Returns false only when Home is not the current full-screen app. Otherwise it returns
        /// true even when no channel key or HTTP request is sent.
        /// </summary>
        private bool SelectContent()
        {
            FSLogger.InfoC("[%s5] ActionType: %s1, Source: %s2/%s3, isTVPlus: %s4", 
                FSLogger.GetEnumName(tileData.ActionType),
                FSLogger.GetEnumName(tileData.SourceType),
                FSLogger.GetEnumName(tileData.MbrIndex),
                tileData.IsTVPlus ? "T" : "F", 
                tileData.ActionData);

            if (!LiveTVUtil.IsCurrentFullScreen())
            {
                FSLogger.ErrorC("SKip to select [%s1|%s2]. current full screen app is not Home", FSLogger.GetEnumName(tileData.SourceType), tileData.ActionData);
                return false;
            }

            // When a TV Plus service with a play URL is not found in the current TV mode, the mode
            // is switched before the source change below.
            if (tileData.IsTVPlus && tileData.HasValidActionPlayUrl())
            {
                TVServiceManager svcManager = Singleton<TVServiceManager>.GetInstance();

                if (svcManager.GetServiceData(tileData.ActionData) == null)
                {
                    FSLogger.InfoC("%s1 is not exist in current tvmode. Need to change tvMode", tileData.ActionData);
                    LiveTVUtil.CheckAndChangeTvModeForLiveTV(
                        ParamSource.TVPlus,
                        null);
                }
            }

            // ActionData is passed as the sourcebox argument only for Sourcebox actions, and null
            // is passed for every other action type.
            LaunchHelper.ChangeSource(tileData.SourceType, (int)tileData.MbrIndex, tileData.IsTVPlus, tileData.ActionType == ActionType.Sourcebox ? tileData.ActionData : null);

            if (tileData.HasValidActionPlayUrl())
            {
                switch (tileData.ActionType)
                {
                    case ActionType.MbrRequest:
                        LiveTVUtil.DecodeChToMajorMinor(tileData.ActionData, out int major, out int minor);
                        // A negative decoded minor is clamped, so for example a minor of -1 is
                        // sent as 0 with the same major.
                        minor = minor < 0 ? 0 : minor;
                        Singleton<MbrManager>.GetInstance().SendSTBChannelKey(tileData.SourceType, major, minor);
                        break;
                    case ActionType.HttpRequest:
                        LaunchHelper.DoHttpRequestAsync(tileData.ActionData);
                        break;
                }
            }

            return true;
        }

        private void OnNowKPIEventReceived(OnNowKPIEventArgs args)
        {
            FSLogger.DebugC("%s1", ID);

            if (args == null)
            {
                FSLogger.ErrorC("args is null");
                return;
            }

            // Only "SelectKPI" is handled, and every other type is silently ignored.
            switch (args.type)
            {
                case "SelectKPI":
                    {
                        if (args.data == null)
                        {
                            FSLogger.ErrorC("args.data is null");
                            break;
                        }

                        // Missing keys leave the values null. A null focusTime later skips
                        // TimeFocus, and a null clickType is stored as-is.
                        args.data.TryGetValue("clickType", out string clickType);
                        args.data.TryGetValue("focusTime", out string focusTime);
                        FSLogger.DebugC("clickType: %s1", clickType);
                        FSLogger.DebugC("focusTime: %s1", focusTime);

                        // Auto-tune runs its extra entity handling first, but the KPI is sent for
                        // every click type.
                        if (clickType == SELECT_TYPE_AUTOTUNE)
                        {
                            OnAutoTuned();
                        }
                        
                        SendSelectKPI(clickType, focusTime);
                        break;
                    }
                default:
                    {
                        // Unsupported type
                        break;
                    }
            }
        }

        /// <summary>
        /// Click type and focus time are filled first, then the subclass completes and sends the
        /// same info.
        /// </summary>
        private void SendSelectKPI(string clickType, string focusTime)
        {
            KPIManager.PIGInfo info = new KPIManager.PIGInfo();
            SetClickType(clickType, ref info);
            SetTimeFocus(focusTime, ref info);
            MakePIGInfoForKPI(ref info);
            SendSelectKPI(info);
        }

        protected abstract void SendSelectKPI(KPIManager.PIGInfo info);
        protected abstract void MakePIGInfoForKPI(ref KPIManager.PIGInfo info);

        protected void SetClickType(string clickType, ref KPIManager.PIGInfo info)
        {
            info.ClickType = clickType;
        }

        protected void SetTimeFocus(string focusTime, ref KPIManager.PIGInfo info)
        {
            if (focusTime == null)
            {
                return;
            }

            // NumberStyles.Any accepts spaces, signs and thousands separators, so "1,500" gives
            // 1500. Non-numeric text throws FormatException.
            info.TimeFocus = int.Parse(focusTime, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        protected void SetRecentType(ref KPIManager.PIGInfo info)
        {
            // Yields null when the stored "recenttype" value is null.
            info.SourceType = ((object)Singleton<Vdb>.GetInstance().DataCustomKey("recenttype"))?.ToString();
        }

        protected void SetSourceInfo(ref KPIManager.PIGInfo info)
        {
            // Only the text half is used, and the icon is discarded.
            var (srcTextPair, srcIconPair) = LiveTVUtil.GetSourceTextAndIcon(tileData.SourceType, (int)tileData.MbrIndex, tileData.IsTVPlus);
            string sourceText = srcTextPair;
            // App tiles prefer AppStoreID and fall back to AppID. Other tiles use the source text,
            // or the literal string "null" when it is empty.
            info.SourceInfo = (tileData.GetPIGDataType() == PIGDataType.App)
                                ? string.IsNullOrEmpty(tileData.AppStoreID) ? tileData.AppID : tileData.AppStoreID
                                : string.IsNullOrEmpty(sourceText) ? "null" : sourceText;
        }

        protected void SetTitle(ref KPIManager.PIGInfo info)
        {
            info.Title = tileData.GetPIGTitle();
        }

        protected void SetChannelInfo(ref KPIManager.PIGInfo info)
        {
            // For example, number "7" with name "News" gives "7-News". An empty channel number
            // gives "null" and ignores the name.
            info.ChInfo = string.IsNullOrEmpty(tileData.ChannelNumber) ? "null" : $"{tileData.ChannelNumber}-{tileData.ChannelName}";
        }

        protected void SetActionInfo(ref KPIManager.PIGInfo info)
        {
            // Non-App tiles read info.ChInfo, so SetChannelInfo must run first. For an App tile
            // with an empty AppStoreID and AppID "a1", the result is "deeplink:<AppTitle>,a1".
            info.ActionInfo = (tileData.GetPIGDataType() == PIGDataType.App) 
                                ? $"deeplink:{tileData.AppTitle},{(string.IsNullOrEmpty(tileData.AppStoreID) ? tileData.AppID : tileData.AppStoreID)}"
                                : $"tune:{info.ChInfo}";
        }
    }
}
