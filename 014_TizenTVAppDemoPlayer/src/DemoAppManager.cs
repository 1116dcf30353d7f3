using System;
using System.Collections.Generic;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.App.DemoPlayer
{
    /// <summary>
    /// Runs the demo: scans the content folder (PrepareDemoContent), builds the playlist for the
    /// panel's orientation and plays it in a loop (PlayDemoContent): a video plays in the media
    /// player until it completes, a photo stays on screen DEMO_PHOTO_DURATION ms; then the next item
    /// follows, after the last the first. Left / Right on the remote go to the previous / next item.
    /// </summary>
    class DemoAppManager
    {
        private DemoContentList ContentList;
        private Player DemoMediaPlayer;
        private Timer PhotoTimer;
        private View ContentView;
        private bool ContentPrepared;

        public bool IsPlaying { get; private set; }

        public string CurrentContentName { get; private set; }

        public void Initialize()
        {
            DemoLog.Info("");
            ContentList = new DemoContentList();
            DemoMediaPlayer = new Player();
            DemoMediaPlayer.PlaybackCompleted += (s, e) => Tizen.Applications.HostLoop.Post(() => DemoEventManager.SendEvent(DEMO_EVENT_ID.DEMO_EVENT_PLAY_NEXT_CONTENT, null));
            DemoEventManager.AddEvent(DEMO_EVENT_ID.DEMO_EVENT_PLAY_NEXT_CONTENT, (id, data) => PlayNextContent());
            Window.Instance.KeyEvent += OnKeyEvent;
        }

        /// <summary>
        /// Returns false (and asks the player to exit, status NO_FILES) when the folder has no
        /// content to play.
        /// </summary>
        public bool PrepareDemoContent(DemoCommon.ENDEMO_FOLDER_TYPE folderType)
        {
            DemoLog.Info(folderType.ToString());
            DemoDeviceManager.GetInstance().SetFolderType(folderType);
            ContentPrepared = ContentList.GetContentList();
            if (!ContentPrepared)
            {
                DemoUtil.SetDemoPlayBackStatus(DemoCommon.ENDEMO_PLAYBACK_STATUS.DEMO_PLAYBACK_NO_FILES);
                DemoEventManager.SendEvent(DEMO_EVENT_ID.DEMO_EVENT_EXIT_DEMO_PLAYER, null);
                return false;
            }

            // The folder contents player (menu type 0) plays the whole folder.
            if (DemoConfig.GetConfigInt(DemoCommon.INTERNAL_DEMO_MENU_TYPE) == 0)
            {
                ContentList.SetMenuIndex(0);
            }
            return true;
        }

        public void PlayDemoContent()
        {
            DemoLog.Info("");
            if (!ContentPrepared || !ContentList.CheckMenuIndex() || !ContentList.InitPlayList())
            {
                return;
            }

            ContentList.GetCurFileList(out List<string> fileList);
            DemoLog.Info("demo playlist: " + string.Join(", ", fileList));
            DemoUtil.SetDemoPlayBackStatus(DemoCommon.ENDEMO_PLAYBACK_STATUS.DEMO_PLAYBACK_PLAYING);
            IsPlaying = true;
            PlayCurrentContent();
        }

        private void PlayCurrentContent()
        {
            StopCurrentContent();
            DemoContentInfo info = ContentList.GetCurContentInfo();
            CurrentContentName = info.ContentName;
            DemoLog.Info("demo play: " + info.ContentName + (string.IsNullOrEmpty(info.SubtitlePath) ? "" : " (subtitle " + global::System.IO.Path.GetFileName(info.SubtitlePath) + ")"));
            if (ContentList.IsVideoContent())
            {
                ContentView = new TextLabel { Name = "DemoVideo", Text = info.ContentName };
                Window.Instance.Add(ContentView);
                try
                {
                    DemoMediaPlayer.SetSource(new MediaUriSource(info.ContentPath));
                    DemoMediaPlayer.PrepareAsync().Wait();
                    DemoMediaPlayer.Start();
                }
                catch (Exception e)
                {
                    DemoLog.Error("cannot play " + info.ContentPath + ": " + e.Message);
                }
            }
            else
            {
                ContentView = new ImageView { Name = "DemoPhoto", ResourceUrl = info.ContentPath };
                Window.Instance.Add(ContentView);
                PhotoTimer = new Timer(DemoCommon.DEMO_PHOTO_DURATION);
                PhotoTimer.Tick += (s, e) =>
                {
                    PlayNextContent();
                    return false;
                };
                PhotoTimer.Start();
            }
        }

        public void PlayNextContent()
        {
            if (!IsPlaying)
            {
                return;
            }
            ContentList.MoveToNextContent();
            PlayCurrentContent();
        }

        public void PlayPreviousContent()
        {
            if (!IsPlaying)
            {
                return;
            }
            ContentList.MoveToPreviousContent();
            PlayCurrentContent();
        }

        private void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
            {
                return;
            }
            if (e.Key.KeyPressedName == "Right")
            {
                PlayNextContent();
            }
            else if (e.Key.KeyPressedName == "Left")
            {
                PlayPreviousContent();
            }
        }

        private void StopCurrentContent()
        {
            if (PhotoTimer != null)
            {
                PhotoTimer.Stop();
                PhotoTimer.Dispose();
                PhotoTimer = null;
            }
            if (DemoMediaPlayer != null && (DemoMediaPlayer.State == PlayerState.Playing || DemoMediaPlayer.State == PlayerState.Paused))
            {
                DemoMediaPlayer.Stop();
            }
            if (DemoMediaPlayer != null && DemoMediaPlayer.State == PlayerState.Ready)
            {
                DemoMediaPlayer.Unprepare();
            }
            if (ContentView != null)
            {
                Window.Instance.Remove(ContentView);
                ContentView.Dispose();
                ContentView = null;
            }
        }

        public void StopPlayback()
        {
            DemoLog.Info("");
            if (IsPlaying)
            {
                DemoLog.Info("demo stop");
            }
            IsPlaying = false;
            StopCurrentContent();
            DemoUtil.SetDemoPlayBackStatus(DemoCommon.ENDEMO_PLAYBACK_STATUS.DEMO_PLAYBACK_STOPPED);
        }

        public void Destroy()
        {
            StopPlayback();
            Window.Instance.KeyEvent -= OnKeyEvent;
            DemoMediaPlayer?.Dispose();
            DemoMediaPlayer = null;
        }
    }
}
