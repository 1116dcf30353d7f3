using Tizen.TV.App.ChannelList.Common;

namespace Tizen.TV.App.ChannelList.ChannelList
{
    /// <summary>The assistant's "close" action: answers success, then the channel list exits.</summary>
    internal class BixbyCloseCommand : BixbyCommandBase
    {
        public override void Execute(Tizen.Bixby.ActionRequestEventArgs e)
        {
            Logger.Debug("bixby: Close channel-list");
            BixbyUtils.PrintArgs(e);
            EventManager.Instance.SendEvent(Event.AppEventBixbyResponse, new BixbyResponse(e.ActionHandlerKey, BixbyResponseStatus.Success));
            EventManager.Instance.SendEvent(Event.AppExit, null);
        }
    }
}
