/*
 * Builds the EPG genre layer component: one layer element for its UI JSON, a control backed by the
 * genre layer cache that lists genre tile children, and a Hybridcast subscription that refreshes
 * the layer. Each show sends an impression KPI event with the app version, the genre entry count
 * and the current tab. The subscription made in the constructor is dropped in OnExit.
 */
using System;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Logger;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.EPG
{
    internal class CompGenreLayer : Component, IHybridcastEventListener
    {
        public static readonly string CLASS_ID = "s/epg.genre.layer";

        public CompGenreLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Info(Const.LOG_TAG + $"CompGenreLayer Constructor {parent}/{instanceId}");
            Elements = new Element[] { new CompGenreLayerElement(this) };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompGenreLayerCache(this));
            // The subscription lasts from construction until OnExit, so an instance that never
            // exits keeps receiving the guide visibility event.
            Singleton<HybridcastEventSubscriber>.GetInstance().Subscribe(HybridcastEvent.SDX_OC_ON_VISIBLE_EPG_GUIDE, this);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompGenreLayer(parent, instanceId);
        }

        public override void OnShow()
        {
            base.OnShow();

            string loggingPid = Const.KPI_SERVICE_NAME;
            string loggingEventId = "EPG_TILE_IMPRESSION";
            string sii = "EV700";
            // Produces, for example, " {appver=<version>;tile_sum=3;current_tab=<tab>}"; tile_sum
            // counts the entries from the last SetGenreData call, including the launcher entry.
            string loggingMessage = " {appver="
                                    + ResourceEPG.GetAppVersion()
                                    + ";tile_sum="
                                    + GenreManager.Instance.GetItemCount().ToString()
                                    + ";current_tab="
                                    + TabReader.Instance.CurrentTab
                                    + "}";
            FSLogger.Info(Const.LOG_TAG + $"{ResourceEPG.PACKAGE_ID} Send KPI {loggingPid} {loggingEventId} {sii} {loggingMessage}");
            Logger.AddEventLogAsync(loggingPid, loggingEventId, sii, loggingMessage);
        }

        public override void OnExit()
        {
            Singleton<HybridcastEventSubscriber>.GetInstance().Unsubscribe(HybridcastEvent.SDX_OC_ON_VISIBLE_EPG_GUIDE, this);
            base.OnExit();
        }

        public void OnHybridcastEvent(HybridcastEventArgs args)
        {
            HybridcastEvent eventName = args.EventName;
            switch (eventName)
            {
                case HybridcastEvent.SDX_OC_ON_VISIBLE_EPG_GUIDE:
                    FSLogger.Info(Const.LOG_TAG + $"CompGenreLayer::OnHybridcastEvent Received : {FSLogger.GetEnumName(args.EventName)}/{args.param1}/{args.param2}/{args.param3}");
                    // ReloadChild runs before UpdateAll so the update covers the reloaded
                    // children.
                    ReloadChild();
                    UpdateAll();
                    break;
                default:
                    break;
            }
        }
    }
}
