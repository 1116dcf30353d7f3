/*
 * Handles the Bixby open action for the channel list. It reads the item parameter and chooses what
 * to show from the window's visibility and the app's paused state. Results go out through
 * EventManager: AppEventBixbyResponse carries a BixbyResponse with the request's handler key,
 * while restart, selection, favorite and option events ask other parts of the app to change the
 * view. A missing item, a source without channel list support or an unknown item is answered with
 * Failure. Some branches send no response here and instead pass the handler key on with a
 * follow-up event or store it for the resume path.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.App.ChannelList.Common;

namespace Tizen.TV.App.ChannelList.ChannelList
{
    internal class BixbyOpenCommand : BixbyCommandBase
    {
        public override void Execute(Tizen.Bixby.ActionRequestEventArgs e) {
            Logger.Debug("bixby: Launch channel-list");
            BixbyUtils.PrintArgs(e);

            JsonObject response = new JsonObject();
            string itemName = BixbyUtils.GetBixbyParam(e, "item");

            // Validation runs before any window state is read, so a bad request never shows the
            // window.
            if (string.IsNullOrEmpty(itemName))
            {
                Logger.Fatal("bixby: Try to execute command without expected parameters");

                EventManager.Instance.SendEvent(Event.AppEventBixbyResponse,
                    new BixbyResponse(e.ActionHandlerKey, BixbyResponseStatus.Failure));
                return;
            }

            Logger.Debug("bixby: itemName: " + itemName);

            if (!TVSUtil.IsChannelListSupported()) {
                Logger.Debug("bixby: it is not TVS source");
                EventManager.Instance.SendEvent(Event.AppEventBixbyResponse,
                    new BixbyResponse(e.ActionHandlerKey, BixbyResponseStatus.Failure));
                return;
            }

            // Both flags are read once, before branching, so every branch below decides on the
            // same snapshot.
            bool isVisible = Window.Instance.IsVisible();
            bool isPaused = ChannelListApp.IsPaused;
            Logger.Debug($"bixby: action execution callback is called in state isVisible: {isVisible} isPaused: {isPaused}");

            // For myChList, a hidden window is shown and restarted on the default view. A paused
            // app just gets Success. A running foreground app gets Success plus a selection event
            // carrying the handler key.
            if (itemName == "myChList") {
                // Show default view
                Logger.Debug("bixby: Default view");
                if (!isVisible) {
                    Window.Instance.Show();
                    EventManager.Instance.SendEvent(Event.AppEventBixbyResponse,
                        new BixbyResponse(e.ActionHandlerKey, BixbyResponseStatus.Success));

                    Logger.Debug("bixby: SendEvent: AppEventBixbyChannellistRestart, myChList");
                    EventManager.Instance.SendEvent(Event.AppEventBixbyChannellistRestart,
                                                    "myChList");
                }
                else {
                    if (isPaused) {
                        // On app resume
                        Logger.Debug("bixby: app is going to resume - set launch parameters");
                        EventManager.Instance.SendEvent(Event.AppEventBixbyResponse,
                            new BixbyResponse(e.ActionHandlerKey, BixbyResponseStatus.Success));
                    } else {
                        // On channellist running and some FG
                        Logger.Debug("bixby: SendEvent: AppEventBixbySelectedChannellist");
                        EventManager.Instance.SendEvent(Event.AppEventBixbyResponse,
                            new BixbyResponse(e.ActionHandlerKey, BixbyResponseStatus.Success));
                        EventManager.Instance.SendEvent(Event.AppEventBixbySelectedChannellist,
                                            e.ActionHandlerKey);
                    }
                }
            }
            else if (itemName == "favoriteChList") {
                // Show favorites list
                Logger.Debug("bixby: Favorite view");
                // Counts the services in favorites list 1; an empty list decides between exiting
                // and opening favorites in both the hidden and the paused case.
                List<ulong> FAVORITE_REFINED_CACHE = CategoryCache.GetServices(Category.CategoryFavorite(1UL));
                Logger.Debug($"bixby: favorites count in fav1: {FAVORITE_REFINED_CACHE.Count}");

                if (!isVisible) {
                    // Example: with the window hidden and zero favorites, this branch sends a
                    // NotExistsFavChList status, which BixbySendResponseImpl reports as
                    // result_code NOT_EXISTS_FAV_CH_LIST. It then sends the exit event.
                    if (FAVORITE_REFINED_CACHE.Count == 0)
                    {
                        // No favorites list - exit app
                        Logger.Debug("bixby: no favorites list - exit app");
                        EventManager.Instance.SendEvent(Event.AppEventBixbyResponse,
                            new BixbyResponse(e.ActionHandlerKey, BixbyResponseStatus.NotExistsFavChList));
                        EventManager.Instance.SendEvent(Event.AppEventExit, null);
                    }
                    else
                    {
                        Logger.Debug("bixby: SendEvent: AppEventBixbyChannellistRestart, favoriteChList");
                        EventManager.Instance.SendEvent(Event.AppEventBixbyChannellistRestart,
                                                    "favoriteChList");
                        EventManager.Instance.SendEvent(Event.AppEventBixbyResponse,
                            new BixbyResponse(e.ActionHandlerKey, BixbyResponseStatus.Success));
                    }
                } 
                else {
                    if (isPaused) {
                        // On app resume
                        if (FAVORITE_REFINED_CACHE.Count == 0)
                        {
                            // No favorites list - exit app
                            Logger.Debug("bixby: no favorites list - exit app");
                            EventManager.Instance.SendEvent(Event.AppEventBixbyResponse,
                                new BixbyResponse(e.ActionHandlerKey, BixbyResponseStatus.NotExistsFavChList));
                            EventManager.Instance.SendEvent(Event.AppEventExit, null);
                        }
                        else
                        {
                            // No response is sent in this branch; LaunchFavorites and this
                            // request's ActionHandlerKey are left on ChannelListApp for the resume
                            // path to act on.
                            Logger.Debug("bixby: app is going to resume - set launch parameters");
                            ChannelListApp.LaunchFavorites = true;
                            ChannelListApp.ActionHandlerKey = e.ActionHandlerKey;
                        }
                    } else {
                        // On channellist running and some FG
                        Logger.Debug("bixby: SendEvent: AppEventBixbyFavorite");
                        // No response is sent here either; the handler key travels with the
                        // favorite event instead.
                        EventManager.Instance.SendEvent(Event.AppEventBixbyFavorite,
                                                e.ActionHandlerKey);
                    }
                }
            }
            else if (itemName == "settings") {
                // Show settings
                Logger.Debug("bixby: Option view");
                // Settings ignores the paused state. A hidden window restarts on the settings view
                // with an immediate Success. A visible one sends the option event with the handler
                // key and no response from here.
                if (!isVisible) {
                    Logger.Debug("bixby: SendEvent: AppEventBixbyChannellistRestart, settings");
                    EventManager.Instance.SendEvent(Event.AppEventBixbyChannellistRestart,
                                                    "settings");
                    EventManager.Instance.SendEvent(Event.AppEventBixbyResponse,
                        new BixbyResponse(e.ActionHandlerKey, BixbyResponseStatus.Success));
                } else {
                    Logger.Debug("bixby: SendEvent: AppEventBixbyOption");
                    EventManager.Instance.SendEvent(Event.AppEventBixbyOption,
                                            e.ActionHandlerKey);
                }
            }
            else {
                // Any item name other than the three above fails; the comparisons are exact and
                // case-sensitive.
                EventManager.Instance.SendEvent(Event.AppEventBixbyResponse,
                    new BixbyResponse(e.ActionHandlerKey, BixbyResponseStatus.Failure));
            }
        }
    }
}
