/*
 * Keeps the PIG info layout in step with one channel item. UpdatePIGWindow moves the
 * ChannelDataMonitor registration and the PropertyChanged subscription from the previous item to
 * the new one. It then announces a Normal or Locked variant and, for Locked, picks the lock icon.
 * The layout is fetched from the LayoutManager on every access, so each method sees whatever
 * layout the manager holds at that moment. ShowPIG attaches the manager's PIG component to that
 * layout and shows it, and Title changes on the observed service re-announce the variant.
 */
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI.VideoWindowControl;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    public class PIGInfoViewModel
    {
        /// <summary>
        /// Not cached. Every read asks layoutManager again, so a null check and the use that
        /// follows it can each make their own lookup.
        /// </summary>
        private IPIGInfoLayout? PIGInfoLayout
        {
            get
            {
                return layoutManager.PIGInfoLayout;
            }
        }
        private LayoutManager? layoutManager = null;
        /// <summary>
        /// The item currently registered and subscribed. UpdatePIGWindow replaces it, and
        /// ChannelItemPropertyChanged compares senders against its ServiceId.
        /// </summary>
        private ChannelItemData? channelItemData = null;

        public PIGInfoViewModel(LayoutManager layoutManager)
        {
            this.layoutManager = layoutManager;

            if(PIGInfoLayout != null)
            {
                Logger.Debug("PIGInfoLayout: " + PIGInfoLayout.LayoutName);
            }
        }

        public void ShowPIG()
        {
            if (PIGInfoLayout != null)
            {
                Logger.Debug("PIGInfoLayout: " + PIGInfoLayout.LayoutName);
                // The media component is connected before Show, so the layout is shown already
                // bound to the PIG output.
                PIGInfoLayout.ConnectMediaComponent(layoutManager!.PIG);
                PIGInfoLayout.GetLayout().Show();
            }
        }

        ~PIGInfoViewModel()
        {
        }

        public void UpdatePIGWindow(ChannelItemData newData)
        {
            Logger.Debug("");

            // Returning here skips the detach step too, so the previously observed item stays
            // registered and subscribed.
            if (PIGInfoLayout == null)
            {
                Logger.Debug("PIGInfoLayout is null");
                return;
            }

            // detach from old info
            if (channelItemData != null)
            {
                Logger.Debug($"Stop observing old channel: {channelItemData}");

                // Removing the old item and its handler before replacing it keeps its later
                // changes from reaching this view model. Without this, the handler would stay
                // subscribed after the next call.
                ChannelDataMonitor.Instance.Remove( channelItemData );
                channelItemData.PropertyChanged -= ChannelItemPropertyChanged;
            }

            // set new data
            channelItemData = newData;

            // attach to new info
            if (channelItemData != null)
            {
                Logger.Debug($"Start observing new channel: {channelItemData}");

                ChannelDataMonitor.Instance.Add( channelItemData );                
                channelItemData.PropertyChanged += ChannelItemPropertyChanged;
                
                // UpdatePigInfoVariant also sends the SettingPIGInfoVariant event, and only a
                // Locked result gets here. For example, an item with IsLocked true gets
                // COM_TV_ICON_LOCK, while a non-LockNone variant with IsLocked false gets
                // COM_TV_ICON_NOT_ALLOW.
                if (UpdatePigInfoVariant() != LayoutManager.PIGInfoVariant.Normal)
                {
                    CLResourceUtility.Resources lockImage = channelItemData.IsLocked ? CLResourceUtility.Resources.COM_TV_ICON_LOCK : CLResourceUtility.Resources.COM_TV_ICON_NOT_ALLOW;
                    Logger.Debug($"lockImage={lockImage}");
                    PIGInfoLayout.LockIcon.ResourceUrl = CLResourceUtility.GetCommonIcons(lockImage);
                }                                
            }        
        }

        /// <summary>
        /// LockNone maps to Normal and every other lock variant maps to Locked. The chosen variant
        /// is broadcast through EventManager in both cases before it is returned.
        /// </summary>
        private LayoutManager.PIGInfoVariant UpdatePigInfoVariant()
        {
            LockVariant lockVariant = ChannelUtils.GetLockVariant(channelItemData);

            Logger.Debug($"lockVariant={lockVariant}");

            if (lockVariant == LockVariant.LockNone)
            {
                Logger.Debug("set variant Normal");
                EventManager.Instance.SendEvent(Event.SettingPIGInfoVariant, LayoutManager.PIGInfoVariant.Normal);
                return LayoutManager.PIGInfoVariant.Normal;
            }            

            Logger.Debug("set variant Locked");
            EventManager.Instance.SendEvent(Event.SettingPIGInfoVariant, LayoutManager.PIGInfoVariant.Locked);
            return LayoutManager.PIGInfoVariant.Locked;
        }

        private void UpdateUIElements()
        {
        }

        /// <summary>
        /// Only events whose sender is a ChannelItemData with the same ServiceId as the observed
        /// item get past the guards.
        /// </summary>
        protected void ChannelItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            Logger.Debug($"e={e.PropertyName}, sender: {sender}");

            ChannelItemData? senderChannel = sender as ChannelItemData;
            if (senderChannel == null || channelItemData == null)
            {
                Logger.Debug($"sender or mine is null, ignoring (s:{senderChannel}, m:{channelItemData})");
                return;
            }
            else if (senderChannel.ServiceId != channelItemData.ServiceId)
            {
                Logger.Debug($"sender different than mine, ignoring (s:{senderChannel}, m:{channelItemData})");
                return;
            }
            // A Title change recomputes and re-sends the variant without updating LockIcon.
            // ChannelName and ChannelNumber changes are only logged.
            if (e.PropertyName == nameof(ChannelItemData.Title))
            {
                Logger.Debug("Updating Title = " + senderChannel.Title);

                UpdatePigInfoVariant();
            }
            else if (e.PropertyName == nameof(ChannelItemData.ChannelName))
            {
                Logger.Debug("Updating ChannelName = " + senderChannel.ChannelName);
            }
            else if (e.PropertyName == nameof(ChannelItemData.ChannelNumber))
            {
                Logger.Debug("Updating ChannelNumber = " + senderChannel.ChannelNumber);
            }
        }
    }
}
