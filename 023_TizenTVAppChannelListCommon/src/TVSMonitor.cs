/*
 * Turns tuner-service signals into application events: the constructor subscribes one callback to
 * four signal types on the ALSignal profile, screen 0, and the callback maps each signal to an
 * EventManager event posted to the UI thread.
 */
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.FLUX;
namespace Tizen.TV.App.ChannelList.Common
{
    public class TVSMonitor
    {
        // Monitor some events such as
        // - service list changed
        // - picture size changed
        // - atsc3 insecure flag changed
        public TVSMonitor()
        {
            Logger.Debug();
            tvsSignalSubscriber = TVServiceAPI.Instance().CreateSignalSubscriber(new SignalCallbackObject(OnTvsSignalCallback));
            tvsSignalSubscriber.Subscribe(SignalType.ChangedAtsc3InsecureFlag, this, Profile.ALSignal, 0);
            tvsSignalSubscriber.Subscribe(SignalType.ChangedPicSize, this, Profile.ALSignal, 0);
            tvsSignalSubscriber.Subscribe(SignalType.ServiceListUpdated, this, Profile.ALSignal, 0);
            tvsSignalSubscriber.Subscribe(SignalType.ChangeCategoryOrder, this, Profile.ALSignal, 0);
        }

        private int OnTvsSignalCallback(
            SignalType type, Profile profile, ushort screenid, SignalData signaldata, object userdata)
        {
            Logger.Debug($"type={type}");
            switch (type)
            {
                case SignalType.ChangedAtsc3InsecureFlag:
                    // Posting through ToUIThreadPost hands the send to the UI thread, so
                    // EventManager listeners run there rather than on the thread that delivered
                    // the signal.
                    TVSUtil.GetApplication().ToUIThreadPost(() =>
                    {
                        EventManager.Instance.SendEvent(Event.ATSC3InsecureFlagChanged);
                    });
                    break;
                case SignalType.ChangedPicSize:
                    TVSUtil.GetApplication().ToUIThreadPost(() =>
                    {
                        EventManager.Instance.SendEvent(Event.SignalPictureSizeChange);
                    });
                    break;
                case SignalType.ServiceListUpdated:
                // A list update and a category reorder both become SignalServiceListChanged, so
                // listeners cannot tell the two apart.
                case SignalType.ChangeCategoryOrder:
                    TVSUtil.GetApplication().ToUIThreadPost(() =>
                    {
                        EventManager.Instance.SendEvent(Event.SignalServiceListChanged);
                    });
                    break;
                default:
                    Logger.Debug("Not supported signal");
                    // Other signal types are only logged and answered with -1; nothing is posted.
                    return -1;
            }
            return 0;
        }

        /// <summary>
        /// Kept in a field so the subscriber stays referenced for as long as the monitor itself.
        /// </summary>
        private ISignalSubscriber tvsSignalSubscriber;
    }
}
