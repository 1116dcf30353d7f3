using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>A reply to the voice assistant: the request's key, the result and an optional description.</summary>
    public class BixbyResponse
    {
        public int responseKey;
        public BixbyResponseStatus status;
        public string description;

        public BixbyResponse(int responseKey, BixbyResponseStatus status, string description = null)
        {
            this.responseKey = responseKey;
            this.status = status;
            this.description = description;
        }
    }

    public static class BixbyHelper
    {
        /// <summary>With which list the channel list app is restarted by the assistant.</summary>
        public enum RestartOption
        {
            MyChannelList,
            FavoriteChannelList,
            Settings,
        }
    }

    /// <summary>One assistant action of an app.</summary>
    public abstract class BixbyCommandBase
    {
        public abstract void Execute(Tizen.Bixby.ActionRequestEventArgs e);
    }

    /// <summary>Helpers over the assistant's action arguments.</summary>
    public static class BixbyUtils
    {
        public static void PrintArgs(Tizen.Bixby.ActionRequestEventArgs e)
        {
            if (e?.Parameters == null)
            {
                return;
            }
            foreach (var key in e.Parameters.Keys)
            {
                Logger.Debug($"bixby: arg {key}={e.Parameters.GetItem(key)}");
            }
        }

        public static string GetBixbyParam(Tizen.Bixby.ActionRequestEventArgs e, string name) =>
            e?.Parameters != null && e.Parameters.TryGetItem(name, out string value) ? value : null;
    }

    /// <summary>
    /// The voice-assistant link of a channel app: accepted only when the app was started by the default assistant;
    /// then the app's actions are registered and the BixbySendResponse events are answered by the subclass.
    /// </summary>
    public abstract class BixbyControl
    {
        /// <summary>The app id of the default voice assistant.</summary>
        public const string DefaultAssistantAppId = "org.tizen.voice-assistant";

        protected Tizen.Bixby.Bixby bixby;
        protected Dictionary<string, BixbyCommandBase> commandList = new Dictionary<string, BixbyCommandBase>();
        protected bool init;

        /// <summary>When set, an answer to the assistant does not close the app.</summary>
        public static bool AvoidCloseAppOnBixby { get; set; }

        public static string GetCurrentDefaultAssistantAppID() => DefaultAssistantAppId;

        /// <summary>True when the caller is the default assistant (then InitializeBixby may run).</summary>
        public bool PreInitializeBixby(string callerApplicationId)
        {
            if (callerApplicationId != GetCurrentDefaultAssistantAppID())
            {
                return false;
            }
            bixby = Tizen.Bixby.Bixby.Instance;
            return true;
        }

        public void InitializeBixby()
        {
            if (bixby == null || init)
            {
                return;
            }
            AddActionsExecutionsEvents();
            EventManager.Instance.RegisterEvent(Event.BixbySendResponse, BixbySendResponseImpl);
            init = true;
        }

        protected static string MakeFailureJson() => new JsonObject { ["result_code"] = "FAILURE" }.ToString();

        protected abstract void BixbySendResponseImpl(object eventData, object userData);

        protected abstract void AddActionsExecutionsEvents();
    }
}
