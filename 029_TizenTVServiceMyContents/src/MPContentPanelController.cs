/*
 * Connects the app's music playback to the Tizen MediaControlServer, so that an external content
 * panel can display what is playing and send commands back. Start launches the server. Initialize
 * declares audio content, enables the repeat and shuffle capabilities and subscribes the three
 * command handlers. Those handlers pass received commands into the app through
 * EventMediator.Trigger under fixed event names. In the other direction, the two metadata setters
 * fill one shared MediaControlMetadata object and push it, while the playback-state, repeat and
 * shuffle setters mirror app state to the server. Stop withdraws the capabilities, unsubscribes
 * the handlers and stops the server.
 */
using System;
using System.Text.Json.Nodes;
using EventMediator = Tizen.TV.Service.Flux.SAF.EventMediator;
using Tizen.Multimedia.Remoting;

namespace Tizen.TV.Service.MyContents
{
    public class MPContentPanelController
    {
        /// <summary>
        /// Created when the type is initialized, and GetInstance always returns this object. The
        /// constructor is public, so calling new yields a separate controller with its own metadata
        /// object.
        /// </summary>
        private static MPContentPanelController instance = new MPContentPanelController();
        public static MPContentPanelController GetInstance()
        {
            return instance;
        }
        /// <summary>
        /// Gates every public method except GetInstance; when false they log and return without
        /// touching the server. Nothing in this class assigns it after initialization, so it stays
        /// true here.
        /// </summary>
        private bool openFlag = true;
        /// <summary>
        /// A single object reused by both metadata setters. Each successful call overwrites all
        /// eight fields it sends (title, artist, album, genre, duration, date, description, album
        /// art path) before pushing it.
        /// </summary>
        private MediaControlMetadata metadata = null;

        public MPContentPanelController()
        {
            MCLogger.E("ContentPanelController");
            metadata = new MediaControlMetadata();
            if (metadata == null)
            {
                MCLogger.E("ContentPanelController metadata is null");
            }
        }
        /// <summary>
        /// start media control service, start media control server
        /// to support content panel extension third-party app.
        /// </summary>
        public void Start()
        {
            MCLogger.E("ContentPanelController Start");
            if (openFlag == false)
            {
                return;
            }

            try
            {
                MCLogger.E("ContentPanelController start MediaControlServer");
                // Only starts the server. No command handlers are attached until Initialize runs,
                // so without Initialize the panel's commands reach no listener here. A failure is
                // logged and not rethrown.
                MediaControlServer.Start();
            }
            catch (Exception ex)
            {
                MCLogger.E("ContentPanelController start MediaControlServer error: " + ex.Message);
            }

            MCLogger.E("end");
        }

        /// <summary>
        /// stop media control service, stop media control server
        /// </summary>
        public void Stop()
        {
            MCLogger.E("ContentPanelController Stop");
            if (openFlag == false)
            {
                return;
            }

            try
            {
                MCLogger.E("ContentPanelController stop to release register event");
                // Capabilities are switched back to NotSupported so the panel stops offering
                // repeat and shuffle once the handlers below are detached.
                MediaControlServer.SetRepeatModeCapability(MediaControlCapabilitySupport.NotSupported);
                MediaControlServer.SetShuffleModeCapability(MediaControlCapabilitySupport.NotSupported);
                MediaControlServer.RepeatModeCommandReceived -= MediaControlServer_RepeatModeCommandReceived;
                MediaControlServer.ShuffleModeCommandReceived -= MediaControlServer_ShuffleModeCommandReceived;
                MediaControlServer.PlaybackActionCommandReceived -= MediaControlServer_PlaybackActionCommandReceived;

                MCLogger.E("ContentPanelController stop to stop media control server");
                // All steps share one try block, so an exception from any earlier call skips
                // stopping the server.
                MediaControlServer.Stop();
            }
            catch (Exception ex)
            {
                MCLogger.E("ContentPanelController stop MediaControlServer error: " + ex.Message);
            }
        }

        /// <summary>
        /// initialization service
        /// </summary>
        public void Initialize()
        {
            MCLogger.E("Initialize");
            if (openFlag == false)
            {
                return;
            }

            try
            {
                MCLogger.E($"Initialize MediaControlServer.IsRunning: [{MediaControlServer.IsRunning}]");
                // Tells controllers the content is audio. This is set once here and not changed by
                // any other method in this class.
                MediaControlServer.SetPlaybackContentType(MediaControlContentType.Audio);
                MCLogger.E($"SetPlaybackContentType = [{MediaControlContentType.Audio}]");
                // These Supported flags pair with the handlers subscribed below; Stop reverses
                // both together.
                MediaControlServer.SetRepeatModeCapability(MediaControlCapabilitySupport.Supported);
                MediaControlServer.SetShuffleModeCapability(MediaControlCapabilitySupport.Supported);
                // Subscriptions have no guard. Calling Initialize twice without Stop adds each
                // handler twice, so each command would be triggered twice.
                MediaControlServer.RepeatModeCommandReceived += MediaControlServer_RepeatModeCommandReceived;
                MediaControlServer.ShuffleModeCommandReceived += MediaControlServer_ShuffleModeCommandReceived;
                MediaControlServer.PlaybackActionCommandReceived += MediaControlServer_PlaybackActionCommandReceived;
            }
            catch (Exception ex)
            {
                MCLogger.E("Initialize error: [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// MediaControlServer PlaybackActionCommandReceived callback
        /// </summary>
        private void MediaControlServer_PlaybackActionCommandReceived(object sender, PlaybackActionCommandReceivedEventArgs e)
        {
            MCLogger.E($"MediaControlServer_PlaybackActionCommandReceived action = [{e.Command.Action}]");
            try
            {
                // Forwards the raw action value as the payload of "contentPanelAction". Exceptions
                // thrown by listeners are caught here, so they never propagate back into the
                // server's event dispatch.
                EventMediator.Trigger("contentPanelAction", e.Command.Action);
            }
            catch (Exception ex)
            {
                MCLogger.E("MediaControlServer_PlaybackActionCommandReceived error: [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// MediaControlServer RepeatModeCommandReceived callback
        /// </summary>
        private void MediaControlServer_RepeatModeCommandReceived(object sender, RepeatModeCommandReceivedEventArgs e)
        {
            MCLogger.E("MediaControlServer_RepeatModeCommandReceived");
            try
            {
                MCLogger.E($"e.Command.Mode = [{e.Command.Mode}]");
                // Only forwards the requested mode. The server-side repeat mode changes only when
                // the app later calls SetRepeatMode.
                EventMediator.Trigger("contentPanelRepeatCB", e.Command.Mode);
            }
            catch (Exception ex)
            {
                MCLogger.E("MediaControlServer_RepeatModeCommandReceived error: [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// MediaControlServer ShuffleModeCommandReceived callback
        /// </summary>
        private void MediaControlServer_ShuffleModeCommandReceived(object sender, ShuffleModeCommandReceivedEventArgs e)
        {
            MCLogger.E($"MediaControlServer_ShuffleModeCommandReceived e.Command.Enabled = [{e.Command.Enabled}]");
            try
            {
                // The payload is the requested shuffle flag. As with repeat, the server state
                // follows only when the app calls SetShuffleMode.
                EventMediator.Trigger("contentPanelShuffleCB", e.Command.Enabled);
            }
            catch (Exception ex)
            {
                MCLogger.E("MediaControlServer_ShuffleModeCommandReceived error: [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// set content panel metadata
        /// </summary>
        public void setContentPanelMetaData(object o)
        {
            MCLogger.E("setContentPanelMetaData ");
            if (openFlag == false)
            {
                return;
            }

            // The as cast turns null or any non-MCContentModel argument into null. Such a call
            // logs and returns, leaving the server's metadata as it was.
            MCContentModel contentModel = o as MCContentModel;
            if (contentModel == null)
            {
                MCLogger.E("setContentPanelMetaData musicItem is null");
                return;
            }
            MCLogger.E($"setContentPanelMetaData musicItem = [{contentModel}]");
            try
            {
                MCLogger.E("to set metadata for media control");
                if (metadata == null)
                {
                    MCLogger.E(" metadata is null");
                    return;
                }
                MCLogger.E("metadata is effective");
                MCLogger.E("metadata param is not null");

                // The title falls back in order: ContentTitle, then DisplayName, then the
                // localized unknown string. For example, an empty ContentTitle with DisplayName
                // "Track01.mp3" gives the title "Track01.mp3".
                if (!string.IsNullOrEmpty(contentModel.ContentTitle))
                {
                    MCLogger.E("metadata title = [" + contentModel.ContentTitle + "]");
                    metadata.Title = contentModel.ContentTitle;
                }
                else
                {
                    if (!string.IsNullOrEmpty(contentModel.DisplayName))
                    {
                        metadata.Title = contentModel.DisplayName;
                    }
                    else
                    {
                        metadata.Title = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
                    }
                    MCLogger.E("to set title with display name, metadata.Title = [" + metadata.Title + "]");
                }

                // An empty or null artist is shown as the localized unknown string. Album and
                // genre below fall back to an empty string instead.
                if (!string.IsNullOrEmpty(contentModel.Artist))
                {
                    metadata.Artist = contentModel.Artist;
                    MCLogger.E("setContentPanelMetaData artist = [" + metadata.Artist + "]");
                }
                else
                {
                    MCLogger.E("to set metadata, artist is null!");
                    metadata.Artist = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
                }
                MCLogger.E("to set metadata, artist = [" + metadata.Artist + "]");
                if (!string.IsNullOrEmpty(contentModel.Album))
                {
                    metadata.Album = contentModel.Album;
                    MCLogger.E("setContentPanelMetaData album = [" + metadata.Album + "]");
                }
                else
                {
                    metadata.Album = "";
                    MCLogger.E("to set metadata, album is null!");
                }

                if (!string.IsNullOrEmpty(contentModel.Genre))
                {
                    metadata.Genre = contentModel.Genre;
                    MCLogger.E("setContentPanelMetaData genre = [" + metadata.Genre + "]");
                }
                else
                {
                    MCLogger.E("to set metadata, genre is null!");
                    metadata.Genre = "";
                }
                // Duration and Lastsaved are converted with their types' ToString, with no
                // emptiness check. The panel therefore receives whatever text those types produce.
                metadata.Duration = contentModel.Duration.ToString();
                MCLogger.E("setContentPanelMetaData duration = [" + metadata.Duration + "]");
                metadata.Date = contentModel.Lastsaved.ToString();
                MCLogger.E("setContentPanelMetaData lastsaved = [" + metadata.Date + "]");
                // The description is always DisplayName, even when DisplayName is empty or null.
                metadata.Description = contentModel.DisplayName;
                MCLogger.E("setContentPanelMetaData description = [" + metadata.Description + "]");
                // The album art path is the content's own file path.
                metadata.AlbumArtPath = contentModel.FilePath;
                MCLogger.E("setContentPanelMetaData AlbumArtPath = [" + metadata.AlbumArtPath + "]");
                // Reached only if no exception occurred above. It sends the whole object, so every
                // field set in this call reaches the panel together.
                MediaControlServer.SetMetadata(metadata);
            }
            catch (Exception ex)
            {
                MCLogger.E("set metadata error: [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// JSON counterpart of setContentPanelMetaData, reading the keys title, description,
        /// artist, album, genre, duration, lastsaved and content_path. The (string) casts on JSON
        /// nodes throw when a value is not a JSON string. In that case the catch logs the error and
        /// SetMetadata is skipped, but fields already assigned to the shared metadata keep their
        /// new values until the next call.
        /// </summary>
        public void setContentPanelMetaDataWithJason(object o)
        {
            MCLogger.E("setContentPanelMetaDataWithJason");
            if (openFlag == false)
            {
                return;
            }

            // A null argument or anything other than a JsonObject is logged and ignored.
            JsonObject param = o as JsonObject;
            if (param == null)
            {
                MCLogger.E("setContentPanelMetaData param is null");
                return;
            }
            MCLogger.E($"setContentPanelMetaData param = [{param}]");
            try
            {
                MCLogger.E("to set metadata for media control");
                if (metadata == null)
                {
                    MCLogger.E("metadata is null");
                    return;
                }

                MCLogger.E("metadata is effective");

                if (param != null)
                {
                    MCLogger.E("metadata param is not null");
                    // A missing key returns null from the indexer, so both a missing and an empty
                    // title take the fallback path.
                    if ((param["title"] != null) && ((string)param["title"] != ""))
                    {
                        MCLogger.E("metadata title = [" + (string)param["title"] + "]");
                        metadata.Title = (string)param["title"];
                    }
                    else
                    {
                        MCLogger.E("to set metadata, title is null!");
                        // Unlike the model version, the title falls back to the description value,
                        // then to the localized unknown string. For example, {"description":"Live
                        // set"} with no title gives the title "Live set".
                        if ((param["description"] != null) && ((string)param["description"] != ""))
                        {
                            metadata.Title = (string)param["description"];
                            MCLogger.E("setContentPanelMetaData metadata.Title = [" + metadata.Title + "]");
                        }
                        else
                        {
                            metadata.Title = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
                        }
                    }

                    if ((param["artist"] != null) && ((string)param["artist"] != ""))
                    {
                        metadata.Artist = (string)param["artist"];
                        MCLogger.E("setContentPanelMetaData artist = [" + metadata.Artist + "]");
                    }
                    else
                    {
                        MCLogger.E("to set metadata, artist is null!");
                        metadata.Artist = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
                    }

                    if ((param["album"] != null) && ((string)param["album"] != ""))
                    {
                        metadata.Album = (string)param["album"];
                        MCLogger.E("setContentPanelMetaData album = [" + metadata.Album + "]");
                    }
                    else
                    {
                        MCLogger.E("to set metadata, album is null!");
                        metadata.Album = "";
                    }

                    if ((param["genre"] != null) && ((string)param["genre"] != ""))
                    {
                        metadata.Genre = (string)param["genre"];
                        MCLogger.E("setContentPanelMetaData genre = [" + metadata.Genre + "]");
                    }
                    else
                    {
                        metadata.Genre = "";
                        MCLogger.E("to set metadata, genre is null!");
                    }

                    // Duration uses ToString rather than a string cast, so numeric JSON is
                    // accepted: {"duration":215000} yields "215000". A missing value becomes an
                    // empty string rather than keeping the previous one.
                    if ((param["duration"] != null) && (param["duration"].ToString() != ""))
                    {
                        metadata.Duration = param["duration"].ToString();
                        MCLogger.E("setContentPanelMetaData duration = [" + metadata.Duration + "]");
                    }
                    else
                    {
                        metadata.Duration = "";
                        MCLogger.E("to set metadata, duration is null!");
                    }

                    // Handled like duration: numeric or string values are turned into text, and a
                    // missing value clears the date to an empty string.
                    if ((param["lastsaved"] != null) && (param["lastsaved"].ToString() != ""))
                    {
                        metadata.Date = param["lastsaved"].ToString();
                        MCLogger.E("setContentPanelMetaData lastsaved = [" + metadata.Date + "]");
                    }
                    else
                    {
                        metadata.Date = "";
                        MCLogger.E("to set metadata, lastsaved is null!");
                    }

                    // The description is read again here for its own field. When it is missing it
                    // is cleared to an empty string, even though the title may have used the
                    // unknown string.
                    if ((param["description"] != null) && ((string)param["description"] != ""))
                    {
                        metadata.Description = (string)param["description"];
                        MCLogger.E("setContentPanelMetaData description = [" + metadata.Description + "]");
                    }
                    else
                    {
                        MCLogger.E("to set metadata, description is null!");
                        metadata.Description = "";
                    }

                    // The path to the content itself is used as the album art path, as in the
                    // model version.
                    if ((param["content_path"] != null) && ((string)param["content_path"] != ""))
                    {
                        metadata.AlbumArtPath = (string)param["content_path"];
                        MCLogger.E("setContentPanelMetaData AlbumArtPath = [" + metadata.AlbumArtPath + "]");
                    }
                    else
                    {
                        MCLogger.E("to set metadata, content_path is null!");
                        metadata.AlbumArtPath = "";
                    }
                    // Sends the fully rebuilt object. Every field has been assigned on this call,
                    // so no value from an earlier track survives.
                    MediaControlServer.SetMetadata(metadata);
                }
                else MCLogger.E("set metadata  param is null");
            }
            catch (Exception ex)
            {
                MCLogger.E("set metadata error: [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// set playback state
        /// </summary>
        public void SetPlaybackState(MCCommonDefine.ContentPlayState state, int currentTime)
        {
            MCLogger.E($"SetPlaybackState state = [{state}], currentTime = [{currentTime}]");
            if (openFlag == false)
            {
                return;
            }
            MCLogger.E($"SetPlaybackState state = [{state}], currentTime = [{currentTime}]");
            try
            {
                // Maps app play states to server states one to one, passing currentTime unchanged
                // as the position. None, FastForwarding and Rewinding make no server call, so the
                // panel keeps showing the previous state.
                switch (state)
                {
                    case MCCommonDefine.ContentPlayState.None:
                        break;
                    //play
                    case MCCommonDefine.ContentPlayState.Playing:
                        MCLogger.E("MediaControlServer set playing status");
                        MediaControlServer.SetPlaybackState(MediaControlPlaybackState.Playing, currentTime);
                        break;
                    //pause
                    case MCCommonDefine.ContentPlayState.Paused:
                        MCLogger.E("MediaControlServer set pause status");
                        MediaControlServer.SetPlaybackState(MediaControlPlaybackState.Paused, currentTime);
                        break;
                    //stop
                    case MCCommonDefine.ContentPlayState.Stopped:
                        MCLogger.E($"notify contentpanel to stop, currentTime = [{currentTime}]");
                        MediaControlServer.SetPlaybackState(MediaControlPlaybackState.Stopped, currentTime);
                        break;
                    case MCCommonDefine.ContentPlayState.FastForwarding:
                        break;
                    case MCCommonDefine.ContentPlayState.Rewinding:
                        break;
                    //next
                    case MCCommonDefine.ContentPlayState.MovingToNext:
                        MediaControlServer.SetPlaybackState(MediaControlPlaybackState.MovingToNext, currentTime);
                        break;
                    //previous
                    case MCCommonDefine.ContentPlayState.MovingToPrevious:
                        MCLogger.E($"MediaControlServer move to previous status, currentTime = [{currentTime}]");
                        MediaControlServer.SetPlaybackState(MediaControlPlaybackState.MovingToPrevious, currentTime);
                        break;
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("set contentpanel state, error: [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// set repeat mode
        /// </summary>
        public void SetRepeatMode(MCCommonDefine.ContentPanelRepeatType mode)
        {
            MCLogger.E($"SetRepeatMode mode = [{mode}]");
            if (openFlag == false)
            {
                return;
            }
            try
            {
                // Each repeat value maps to the same-named server mode. Any value outside these
                // three makes no call.
                switch (mode)
                {
                    case MCCommonDefine.ContentPanelRepeatType.Off:
                        MCLogger.E("MediaControlServer set repeat off");
                        MediaControlServer.SetRepeatMode(MediaControlRepeatMode.Off);
                        break;
                    case MCCommonDefine.ContentPanelRepeatType.On:
                        MCLogger.E("MediaControlServer set repeat on");
                        MediaControlServer.SetRepeatMode(MediaControlRepeatMode.On);
                        break;
                    case MCCommonDefine.ContentPanelRepeatType.OneMedia:
                        MCLogger.E("MediaControlServer set repeat one");
                        MediaControlServer.SetRepeatMode(MediaControlRepeatMode.OneMedia);
                        break;
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("MediaControlServer set repeat state, error: [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// set shuffle mode
        /// </summary>
        public void SetShuffleMode(bool mode)
        {
            MCLogger.E($"SetShuffleMode mode = [{mode}]");
            if (openFlag == false)
            {
                return;
            }
            try
            {
                MCLogger.E("MediaControlServer set shuffle mode");
                // The flag is passed straight through; true enables shuffle on the panel and false
                // disables it.
                MediaControlServer.SetShuffleModeEnabled(mode);
            }
            catch (Exception ex)
            {
                MCLogger.E("MediaControlServer set shuffle mode, error: [" + ex.Message + "]");
            }
        }
    }
}
