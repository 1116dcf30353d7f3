/*
 * Supplies the child component IDs for a PIG layer. GetItems merges context-aware channels and
 * then default or MSO channels into one dictionary keyed by channel, capped at a maximum count,
 * and turns each entry into a default_pig component ID. The constructor derives the source type
 * from the source ID and registers this object with four service singletons, and Dispose removes
 * those registrations. Service-list, context-aware and SLive events then ask the owning
 * CompPIGLayer to reload its layers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.ContextAware;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompCacheDefaulPIGLayer : ComponentCache, ISLiveEventListener, IContextAwareEventListener, IServiceListChangedListener
    {
        private SourceType sourceType = SourceType.None;
        private string sourceID = "";
        /// <summary>
        /// Upper bound on the number of children GetItems produces, and the count
        /// CheckToReloadChild expects the current children to reach.
        /// </summary>
        private int maxDefaultChNum = 0;
        /// <summary>
        /// The owning component as a CompPIGLayer. It is null when the component is of another
        /// type, and then every event handler does nothing.
        /// </summary>
        private CompPIGLayer pigComponent = null;

        public CompCacheDefaulPIGLayer(Component component, string sourceID, string maxChNum) : base(component)
        {
            this.sourceID = sourceID;

            try
            {
                // NumberStyles.Any accepts surrounding whitespace, signs and thousands separators.
                // Any parse failure, including null or overflowing input, falls back to 3.
                maxDefaultChNum = int.Parse(maxChNum, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[%s1] Failed to parse max channel number. Use minimum num (%d1)", 3, 9999999, 9999999, 9999999, 9999999, e.Message);
                maxDefaultChNum = 3;
            }

            pigComponent = component as CompPIGLayer;
            
            // Only the part before the first slash names the source type, so "TV/1" gives
            // SourceType.TV. Without a slash, the whole ID must be a SourceType name, or
            // Enum.Parse throws.
            if (sourceID.Contains("/"))
            {
                string[] tempArray = sourceID.Split('/');
                sourceType = (SourceType)Enum.Parse(typeof(SourceType), tempArray[0]);
            }
            else
            {
                sourceType = (SourceType)Enum.Parse(typeof(SourceType), sourceID);
            }

            // Registration with ContextAwareChManager uses sourceType, so it must come after the
            // parsing above.
            RegisterEvent();
        }

        ~CompCacheDefaulPIGLayer()
        {
        }

        /// <summary>
        /// Declared with new, so it runs only when called through this type. A call through a
        /// ComponentCache reference reaches the base method and leaves the handlers registered.
        /// </summary>
        public new void Dispose()
        {
            UnregisterEvent();
        }

        /// <summary>
        /// Context-aware channels are added before defaults, so when both produce the same key, the
        /// context-aware type is kept. Each entry becomes the sub ID "{sourceID}.{type}.{key}"; for
        /// example, "TV.Default.0-0.1234" for service 1234. The method returns true even when no
        /// channel was found and items is empty.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            Dictionary<string, ParamDefChType> defaultChannelList = new();

            //Add Context Aware Channel List
            AddContextAwareChannles(ref defaultChannelList);

            //Add Default Channel List
            AddDefaultChannelList(ref defaultChannelList);

            // AddCreateItems
            List<string> tempItems = new();
            
            foreach (var entry in defaultChannelList)
            {
                var subID = $"{sourceID}.{entry.Value}.{entry.Key}";

                tempItems.Add(Component.ComponentID("s/livetv.default_pig", subID));

                FSLogger.DebugC("[CA Child] %s1", 9999999, 9999999, 9999999, 9999999, 9999999, subID);
            }

            items = tempItems.ToArray();

            FSLogger.DebugC("Children [%s1] [Count %d1]", items.Length, 9999999, 9999999, 9999999, 9999999, m_component.InstanceID);

            foreach (var item in items)
            {
                FSLogger.DebugC("Child: %s1", 9999999, 9999999, 9999999, 9999999, 9999999, item);
            }

            return true;
        }

        public void OnSLiveEvent(SLiveEventArgs eventArgs)
        {
            FSLogger.DebugC("[%s1] EventName %s2", 9999999, 9999999, 9999999, 9999999, 9999999, sourceID, FSLogger.GetEnumName(eventArgs.EventName));

            // Only a source-list update triggers a reload. Other SLive events are just logged.
            if ((int)eventArgs.EventName == (int)SLiveEventName.SLIVE_EVENT_SOURCE_LIST_UPDATED)
            {
                pigComponent?.OnReloadLayers(new FSEventManager.Object(null));
            }
        }

        public void OnContextAwareEvent(ContextAwareEventType eventType, SourceType source)
        {
            FSLogger.DebugC("[%s1][Event Received] %s2/%s3", 9999999, 9999999, 9999999, 9999999, 9999999, pigComponent?.ID, FSLogger.GetEnumName(eventType), FSLogger.GetEnumName(source));

            // Events for other source types are ignored, since this cache lists channels of its
            // own source type only.
            if (source != sourceType)
                return;

            pigComponent?.OnReloadLayers(new FSEventManager.Object(null));
        }

        public void OnServiceListChanged(ServiceListChangedEventArgs eventArgs)
        {   
            FSLogger.DebugC("[%s1] LiveTVServiceCount: %d1", eventArgs.LiveTVServiceCount, 9999999, 9999999, 9999999, 9999999, pigComponent?.ID);
            // The layer reloads only when CheckToReloadChild finds that the current children no
            // longer match.
            ReloadChild();
        }

        private void ReloadChild()
        {
            if (CheckToReloadChild())
            {
                FSLogger.InfoC("Reload children for updating channel list");
                pigComponent?.OnReloadLayers(new FSEventManager.Object(null));
            }
        }

        /// <summary>
        /// Counts the leading children that are CompPIGDefault with action data found in the
        /// TVService cache, stopping at the first child that fails. It returns true when that count
        /// differs from maxDefaultChNum. For example, with a maximum of 3 and children A (valid), B
        /// (no service data) and C (valid), the count stops at 1, so the layer reloads. A missing
        /// component or control yields false.
        /// </summary>
        private bool CheckToReloadChild()
        {
            if (pigComponent == null || pigComponent.m_control == null)

                return false;

            var nOldChildCount = 0;
            foreach (Component childComponent in pigComponent.m_control.listComponent)
            {
                var serviceID = (childComponent as CompPIGDefault)?.GetActionData();
                if (serviceID == null)
                {
                    break;
                }
                if (Singleton<TVServiceManager>.GetInstance().GetServiceData(serviceID) == null)
                {
                    FSLogger.InfoC("%s1 no service data", 9999999, 9999999, 9999999, 9999999, 9999999, childComponent.ID);
                    break;
                }

                FSLogger.InfoC("%s1 is exist in tvservice cache", 9999999, 9999999, 9999999, 9999999, 9999999, childComponent.ID);
                nOldChildCount++;
                FSLogger.InfoC("%s1 is valid child", 9999999, 9999999, 9999999, 9999999, 9999999, childComponent.ID);
            }
            return nOldChildCount != maxDefaultChNum;
        }

        private void RegisterEvent()
        {
            // The recording exception case set here is paired with UnsetRecordingExceptionCase in
            // UnregisterEvent.
            Singleton<PvrManager>.GetInstance().SetRecordingExceptionCase();
            Singleton<TVServiceManager>.GetInstance().RegisterServiceListChangedHandler(this);
            Singleton<ContextAwareChManager>.GetInstance().RegisterEventHandler(this, sourceType);
            Singleton<SLiveManager>.GetInstance().RegisterEventHandler(this);
        }

        private void UnregisterEvent()
        {
            Singleton<PvrManager>.GetInstance().UnsetRecordingExceptionCase();
            Singleton<TVServiceManager>.GetInstance().UnregisterServiceListChangedHandler(this);
            Singleton<ContextAwareChManager>.GetInstance().UnregisterEventHandler(this, sourceType);
            Singleton<SLiveManager>.GetInstance().UnregisterEventHandler(this);
        }

        /// <summary>
        /// Context-aware channels are added for the TV source only; for other source types the list
        /// is read but nothing is added. Channels whose service ID is missing from the TVService
        /// cache are skipped. The type tag is MostWatched when the viewing disclaimer is agreed,
        /// otherwise Recent.
        /// </summary>
        private void AddContextAwareChannles(ref Dictionary<string, ParamDefChType> channelList)
        {
            ParamDefChType chType = ParamDefChType.Recent;

            if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeViewing())
            {
                chType = ParamDefChType.MostWatched;
            }
            else
            {
                chType = ParamDefChType.Recent;
            }

            List<ContextAwareChannel>? contextAwareChannels = Singleton<ContextAwareChManager>.GetInstance().GetContextAwareChannelList(sourceType);

            if (contextAwareChannels != null)
            {
                foreach (var conChannel in contextAwareChannels)
                {
                    // The cap is checked before each add, so the count never exceeds
                    // maxDefaultChNum.
                    if (channelList.Count >= maxDefaultChNum)
                        break;

                    if (sourceType == SourceType.TV)
                    {
                        if (Singleton<TVServiceManager>.GetInstance().GetServiceData(conChannel.ServiceID) == null)
                        {

                            FSLogger.ErrorC("Skip %s1 - %s2 becase of NOT exist service ID", 9999999, 9999999, 9999999, 9999999, 9999999, FSLogger.GetEnumName(chType), conChannel.ServiceID);

                        }
                        else
                        {
                            AddToChannelList(ref channelList, chType, conChannel.ChMajor, conChannel.ChMinor, conChannel.ServiceID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the slots left over by the context-aware channels. For the TV source it first adds
        /// each non-DataBroadcast service, in the order GetAllServiceData returns them. Then, if
        /// the default disclaimer is agreed and this source is the provider's source, it adds the
        /// MSO channel list. Each loop stops at maxDefaultChNum, so MSO channels only fill slots
        /// the earlier steps left open.
        /// </summary>
        private void AddDefaultChannelList(ref Dictionary<string, ParamDefChType> channelList)
        {
            // 1.Default Channel
            if (sourceType == SourceType.TV)
            {
                FSLogger.DebugC("Add default channel by TVService");

                var serviceList = Singleton<TVServiceManager>.GetInstance().GetAllServiceData();
                foreach (var serviceData in serviceList)
                {
                    if (channelList.Count >= maxDefaultChNum)
                        break;
                    if (serviceData.GetChannelType() != Tizen.TV.Broadcast.TVService.Types.ChannelType.DataBroadcast)
                    {
                        AddToChannelList(ref channelList, ParamDefChType.Default, serviceData.GetMajor(), serviceData.GetMinor(), serviceData.GetServiceId().ToString());
                    }
                }
            }

            // 2.MSO Default Channel
            if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                SourceManager.GetInstance().GetProviderSourceType(out SourceType msoSource);
                FSLogger.DebugC("Check this source (%s1) is MSO Source (%s2)", 9999999, 9999999, 9999999, 9999999, 9999999, FSLogger.GetEnumName(msoSource), FSLogger.GetEnumName(sourceType));

                if (msoSource == sourceType)
                {
                    FSLogger.DebugC("Add default channel by SLive-Provider");
                    var defChannelList = Singleton<SLiveManager>.GetInstance().GetMsoChannelList(sourceType);

                    if (defChannelList != null)
                    {
                        foreach (var ch in defChannelList)
                        {
                            if (channelList.Count >= maxDefaultChNum)
                                break;

                            // For a TV provider, each entry is used as a service ID. For other
                            // sources, each entry is decoded into major and minor numbers and
                            // keyed without a service ID.
                            if (msoSource == SourceType.TV)
                            {
                                AddToChannelList(ref channelList, ParamDefChType.Default, 0, 0, ch);
                            }
                            else
                            {
                                LiveTVUtil.DecodeChToMajorMinor(ch, out int major, out int minor);
                                AddToChannelList(ref channelList, ParamDefChType.Default, major, minor, null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keys a channel by its service ID when one is given ("0-0.1234"), otherwise by major and
        /// minor with an empty service part ("7-1."). A key already present is skipped, so the
        /// first type added for a channel wins. Returns the count after the attempt.
        /// </summary>
        private int AddToChannelList(ref Dictionary<string, ParamDefChType> channelList, ParamDefChType chType, int major, int minor, string serviceID)
        {
            var isAdd = true;
            string key = null;
            
            if(string.IsNullOrEmpty(serviceID))
            {
                key = $"{major}-{minor}.{serviceID}";
            }
            else
            {
                key = "0-0." + serviceID;
            }

            if (channelList.ContainsKey(key))
            {
                isAdd = false;
            }

            if (isAdd)
            {
                channelList.Add(key, chType);
                FSLogger.InfoC("    [Add Child]  %s1.%s2", 9999999, 9999999, 9999999, 9999999, 9999999, FSLogger.GetEnumName(chType), key);
            }
            else
            {
                FSLogger.InfoC("    [Skip Child]  %s1.%s2", 9999999, 9999999, 9999999, 9999999, 9999999, FSLogger.GetEnumName(chType), key);
            }
            return channelList.Count;
        }

    }
}
