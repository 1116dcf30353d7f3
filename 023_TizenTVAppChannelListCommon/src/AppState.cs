using System.Collections.Generic;
using System.Linq;
using Tizen.TV.App.ChannelList.Common.TVS2025NameSpace;

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>Channel kinds as far as number changes are concerned.</summary>
    public static class SignalUtils
    {
        public enum ChannelType
        {
            UNKNOWN = 0,
            ANALOG,
            DIGITAL,
            ASTRA,
        }
    }

    /// <summary>
    /// What the channel manager currently has selected and focused; the button states and actions are worked out
    /// from it (ButtonStates, ManagerUtils).
    /// </summary>
    public class AppStateArguments
    {
        public AppStateArguments(uint selectedChannelsCount, bool allItemsAreSelected, bool allSelectedChannelsAreRemembered,
            bool oneOrMoreSelectedChannelsAreUnlocked, bool checkIfAllChannelsCanBeCopied, bool checkIfAllValidAstraChannels,
            bool allSameChannelType, bool isFocusedChannelLocked, SignalUtils.ChannelType channelTypeOfFirstSelectedChannel,
            bool isFocusedChannelRemembered)
        {
            SelectedChannelsCount = selectedChannelsCount;
            AllItemsAreSelected = allItemsAreSelected;
            AllSelectedChannelsAreRemembered = allSelectedChannelsAreRemembered;
            OneOrMoreSelectedChannelsAreUnlocked = oneOrMoreSelectedChannelsAreUnlocked;
            CheckIfAllChannelsCanBeCopied = checkIfAllChannelsCanBeCopied;
            CheckIfAllValidAstraChannels = checkIfAllValidAstraChannels;
            AllSameChannelType = allSameChannelType;
            IsFocusedChannelLocked = isFocusedChannelLocked;
            ChannelTypeOfFirstSelectedChannel = channelTypeOfFirstSelectedChannel;
            IsFocusedChannelRemembered = isFocusedChannelRemembered;
        }

        public uint SelectedChannelsCount { get; set; }
        public bool AllItemsAreSelected { get; set; }
        /// <summary>True when no selected channel is a deleted one.</summary>
        public bool AllSelectedChannelsAreRemembered { get; set; }
        public bool OneOrMoreSelectedChannelsAreUnlocked { get; set; }
        public bool CheckIfAllChannelsCanBeCopied { get; set; }
        public bool CheckIfAllValidAstraChannels { get; set; }
        public bool AllSameChannelType { get; set; }
        public bool IsFocusedChannelLocked { get; set; }
        public SignalUtils.ChannelType ChannelTypeOfFirstSelectedChannel { get; set; }
        public bool IsFocusedChannelRemembered { get; set; }

        public override string ToString() =>
            $"selected={SelectedChannelsCount} all={AllItemsAreSelected} remembered={AllSelectedChannelsAreRemembered} type={ChannelTypeOfFirstSelectedChannel}";
    }

    /// <summary>Whether an action button is disabled, and which of its modes (label) it shows.</summary>
    public class ButtonState
    {
        public bool Disabled { get; set; }
        public ButtonMode ButtonMode { get; set; } = ButtonMode.Primary;
    }

    /// <summary>Rules for the action buttons of the channel manager.</summary>
    public static class ButtonStates
    {
        public static ChangeNumberMode GetChangeNumberMode(SignalUtils.ChannelType channelType)
        {
            switch (channelType)
            {
                case SignalUtils.ChannelType.ANALOG: return ChangeNumberMode.InsertForAnalog;
                case SignalUtils.ChannelType.DIGITAL: return ChangeNumberMode.InsertForDigital;
                case SignalUtils.ChannelType.ASTRA: return ChangeNumberMode.InsertForAstra;
                default: return ChangeNumberMode.NotSupport;
            }
        }

        /// <summary>Delete when every selected channel is kept, Restore when they are deleted ones.</summary>
        public static ButtonState GetStateForDeleteButton(AppStateArguments a) => new ButtonState
        {
            Disabled = a.SelectedChannelsCount == 0,
            ButtonMode = a.AllSelectedChannelsAreRemembered ? ButtonMode.DELETE : ButtonMode.RESTORE,
        };

        public static ButtonState GetStateForLockButton(AppStateArguments a) => new ButtonState
        {
            Disabled = a.SelectedChannelsCount == 0 || !a.AllSelectedChannelsAreRemembered,
            ButtonMode = a.OneOrMoreSelectedChannelsAreUnlocked ? ButtonMode.LOCKUNLOCK : ButtonMode.UNLOCK,
        };

        /// <summary>Rename takes exactly one kept channel.</summary>
        public static ButtonState GetStateForRenameButton(AppStateArguments a) => new ButtonState
        {
            Disabled = a.SelectedChannelsCount != 1 || !a.AllSelectedChannelsAreRemembered,
        };

        /// <summary>Change number needs a selection of one kind of channel that can be renumbered.</summary>
        public static ButtonState GetStateForChangeNumberButton(AppStateArguments a) => new ButtonState
        {
            Disabled = a.SelectedChannelsCount == 0 || !a.AllSameChannelType || !a.AllSelectedChannelsAreRemembered
                       || GetChangeNumberMode(a.ChannelTypeOfFirstSelectedChannel) == ChangeNumberMode.NotSupport,
        };

        public static ButtonState GetStateForCopyButton(AppStateArguments a) => new ButtonState
        {
            Disabled = a.SelectedChannelsCount == 0 || !a.CheckIfAllChannelsCanBeCopied,
        };

        public static ButtonState GetStateForRestoreTVPlusChannel(AppStateArguments a) => new ButtonState
        {
            Disabled = !TVS2025NameSpace.ChannelUtil.IsAnyTVPlusServiceDeleted(),
        };
    }

    /// <summary>The icons (programme kinds, e.g. rating or subtitles) of a channel's current programme.</summary>
    public class ProgramInfo
    {
        public List<string> icons = new List<string>();

        public override bool Equals(object obj) => obj is ProgramInfo o && o.icons.SequenceEqual(icons);
        public override int GetHashCode() => icons.Count;
        public static bool operator ==(ProgramInfo a, ProgramInfo b) => ReferenceEquals(a, b) || (a is not null && a.Equals(b));
        public static bool operator !=(ProgramInfo a, ProgramInfo b) => !(a == b);
    }

    /// <summary>One choice of the satellite search popup (a satellite, provider or transponder).</summary>
    public class SearchCriteria
    {
        public SearchCriteria(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }
        public string Name { get; }
    }

    /// <summary>What the satellite search popup asks for; -1 means any.</summary>
    public class SatelliteSearchInfo
    {
        public int SatelliteId { get; set; } = -1;
        public int TransponderId { get; set; } = -1;
        public string Name { get; set; }
    }
}
