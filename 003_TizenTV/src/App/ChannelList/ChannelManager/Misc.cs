using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Tizen.TV.App.ChannelList.Common;
using R = Tizen.TV.App.ChannelList.ChannelManagerTextResources.TextResources.Resources;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    /// <summary>Which of the two jobs the change-number button runs.</summary>
    public enum ChangeMode
    {
        ChangeNumber,
        ChangeOrder,
    }

    /// <summary>How the app leaves (ChannelManagerApp.ProcessExitVariant).</summary>
    public enum ExitEventVariant
    {
        Default,
        LaunchChannelSearch,
        AppExitWithTune,
        BixbyFinished,
    }

    /// <summary>The action buttons of the channel manager.</summary>
    public enum ButtonType
    {
        ChangeNumber,
        ChannelSearch,
        Exit,
        RestoreTVPlus,
        Copy,
        Rename,
        RestoreDelete,
        LockUnlock,
        AddFavorite,
        RemoveFavorite,
        ChangeOrder,
        RenameFavoriteList,
        Delete,
        Unlock,
        LockUnlockTime,
    }

    /// <summary>What a PIN popup is asked for.</summary>
    public enum PinPopupKind
    {
        PINLock,
        PINUnlock,
        PINConfirmDelete,
    }

    /// <summary>Key usage log of the channel manager: each event is written to the log as one line.</summary>
    public class LogKPI
    {
        public enum Event
        {
            SystemConfig,
            ON_PAUSE,
            CHANNEL_MANAGER_SHOWN_TO_USER,
            NUMBER_INPUT_ENTER,
            DeleteVirtualChannel,
            REMOVE_TO_A_FAVORITES_LIST,
            ACTIVE_CHANNELS,
        }

        public static LogKPI Instance { get; } = new LogKPI();

        /// <summary>The events logged so far (last first is not kept: in order).</summary>
        public List<string> Logged { get; } = new List<string>();

        public void LogKPIEvent(Event kpiEvent, params string[] values)
        {
            string line = $"KPI {kpiEvent}: {string.Join(", ", values)}";
            Logged.Add(line);
            Logger.Info(line);
        }
    }

    /// <summary>The delay between focusing a channel and tuning it.</summary>
    public class TuneTimer : Common.EPG.CMTimer
    {
        public TuneTimer(double interval) : base(interval) { }
    }

    /// <summary>The delay before the focused channel's programme info is refreshed.</summary>
    public class ProgramInfoTimer : Common.EPG.CMTimer
    {
        public ProgramInfoTimer(double interval) : base(interval) { }
    }

    /// <summary>Runs an action once after a delay.</summary>
    public class OneShotTimer : IDisposable
    {
        private readonly Timer timer;

        public OneShotTimer(double interval, Action action)
        {
            timer = new Timer(interval) { AutoReset = false };
            timer.Elapsed += (s, e) => action();
        }

        public void Start() => timer.Start();

        public void Dispose() => timer.Dispose();
    }

    /// <summary>Checks over the checked channels that decide which buttons show.</summary>
    public static class AppStateUtil
    {
        private static IEnumerable<ChannelItemData> Checked(SortedSet<int> checkedItems, IList<ChannelItemData> channelItems)
        {
            if (checkedItems == null || channelItems == null)
            {
                return Enumerable.Empty<ChannelItemData>();
            }
            return checkedItems.Where(i => i >= 0 && i < channelItems.Count).Select(i => channelItems[i]);
        }

        public static bool CheckAllSelectedChannelsAreRemembered(SortedSet<int> checkedItems, IList<ChannelItemData> channelItems)
        {
            var items = Checked(checkedItems, channelItems).ToList();
            return items.Count > 0 && items.All(c => c.IsRemembered);
        }

        public static bool CheckOneOrMoreSelectedChannelsAreUnlocked(SortedSet<int> checkedItems, IList<ChannelItemData> channelItems) =>
            Checked(checkedItems, channelItems).Any(c => !c.IsLocked);

        public static bool CheckIfAllChannelsCanBeCopied(SortedSet<int> checkedItems, IList<ChannelItemData> channelItems)
        {
            var items = Checked(checkedItems, channelItems).ToList();
            return items.Count > 0 && items.All(c => c.IsRealChannel);
        }

        public static bool CheckIfAllValidAstraChannels(SortedSet<int> checkedItems, IList<ChannelItemData> channelItems)
        {
            var items = Checked(checkedItems, channelItems).ToList();
            return items.Count > 0 && items.All(c => c.IsDigital);
        }

        /// <summary>The channel type of the first checked channel, and whether all checked ones have it.</summary>
        public static (SignalUtils.ChannelType, bool) GetChannelTypeOfFirstSelectedChannel(SortedSet<int> checkedItems, IList<ChannelItemData> channelItems)
        {
            var items = Checked(checkedItems, channelItems).ToList();
            if (items.Count == 0)
            {
                return (SignalUtils.ChannelType.UNKNOWN, false);
            }
            SignalUtils.ChannelType TypeOf(ChannelItemData c) => c.IsAnalogChannel ? SignalUtils.ChannelType.ANALOG : SignalUtils.ChannelType.DIGITAL;
            var first = TypeOf(items[0]);
            return (first, items.All(c => TypeOf(c) == first));
        }
    }

    /// <summary>The colour presets of the channel manager's own views (names over the theme).</summary>
    public static class CustomColorPreset
    {
        public static bool Registered { get; private set; }

        public static void RegisterCustomColorPresets() => Registered = true;
    }

    /// <summary>The data of a plain popup: texts, buttons and the event each button sends.</summary>
    public class GenericPopupData : IGenericPopupData
    {
        public string Button0Text { get; set; }
        public string Button1Text { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public Event Button0Event { get; set; }
        public Event Button1Event { get; set; }
        public object AdditionalInformation { get; set; }
        public int NumOfButtons { get; set; }
        public string Name { get; set; }
        public int PopupButtonIndex { get; set; }
        public Event TimeoutEvent { get; set; }
    }

    public enum RestoreDeletePopupKind
    {
        MessageCanNotDelete,
        MessageDeleteChannel,
        MessageDeleteLockedChannel,
        MessageDeleteVirtualChannelDVB,
        MessageDeleteVirtualLockedChannelDVB,
        MessageNoChannel,
    }

    /// <summary>The popups of delete/restore.</summary>
    public static class RestoreDeletePopupData
    {
        public static IGenericPopupData GetDataForPopup(RestoreDeletePopupKind kind)
        {
            switch (kind)
            {
                case RestoreDeletePopupKind.MessageCanNotDelete:
                    return new GenericPopupData { Name = "CanNotDelete", Message = R.TV_SID_CANNOT_DELETE_CHANNEL, NumOfButtons = 1, Button0Text = R.SID_OK, Button0Event = Event.PopupRestoreDeleteCancelClicked };
                case RestoreDeletePopupKind.MessageNoChannel:
                    return new GenericPopupData { Name = "NoChannel", Message = R.TV_SID_NO_CHANNEL_SELECTED, NumOfButtons = 1, Button0Text = R.SID_OK, Button0Event = Event.PopupNoChannelsConfirmClicked };
                case RestoreDeletePopupKind.MessageDeleteLockedChannel:
                case RestoreDeletePopupKind.MessageDeleteVirtualLockedChannelDVB:
                    return new GenericPopupData { Name = "DeleteLocked", Title = R.SID_DELETE, Message = R.TV_SID_DELETE_SELECTED_LOCKED_CHANNELS, NumOfButtons = 2, Button0Text = R.SID_DELETE, Button1Text = R.SID_CANCEL, Button0Event = Event.ConfirmDeleteLocked, Button1Event = Event.PopupRestoreDeleteCancelClicked };
                default:
                    return new GenericPopupData { Name = "Delete", Title = R.SID_DELETE, Message = R.TV_SID_DELETE_SELECTED_CHANNELS, NumOfButtons = 2, Button0Text = R.SID_DELETE, Button1Text = R.SID_CANCEL, Button0Event = Event.ConfirmDelete, Button1Event = Event.PopupRestoreDeleteCancelClicked };
            }
        }
    }

    public enum FavoritesPopupKind
    {
        MessageDoYouWantToRemove,
    }

    /// <summary>The popups of the favourite lists.</summary>
    public static class FavoritesPopupsData
    {
        public static IGenericPopupData GetDataForPopup(FavoritesPopupKind kind, object additionalInformation)
        {
            return new GenericPopupData { Name = "RemoveFavorite", Title = R.UID_REMOVE, Message = R.TV_SID_REMOVE_SELECTED_CHANNELS_FAVORITES, NumOfButtons = 2, Button0Text = R.UID_REMOVE, Button1Text = R.SID_CANCEL, Button0Event = Event.POPUP_REMOVE_FAVORITE_LIST_OK, Button1Event = Event.POPUP_REMOVE_FAVORITE_LIST_CANCEL, AdditionalInformation = additionalInformation };
        }
    }

    /// <summary>The confirm popup of restoring the TV Plus channels.</summary>
    public static class TVPlusPopupData
    {
        public static IGenericPopupData GetDataForPopup()
        {
            return new GenericPopupData { Name = "RestoreTVPlus", Message = R.TV_SID_RESOTRE_QUAVILOR_TV_PLUS, NumOfButtons = 2, Button0Text = R.SID_OK, Button1Text = R.SID_CANCEL, Button0Event = Event.CONFIRM_RESTORE_TV_PLUS_CHANNEL, Button1Event = Event.CANCEL_RESTORE_TV_PLUS_CHANNEL };
        }
    }
}
