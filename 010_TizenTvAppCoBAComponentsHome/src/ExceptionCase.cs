/*
 * Shows live TV notices to the user: a full-screen message box about the remote, and toast popups
 * when a channel change is not available. IsExceptCaseOfAutoPlay both decides whether a preview
 * must not auto-play and shows the toast itself, so callers get the decision and the notice in one
 * call. All texts come from ResourceLiveTV, whose Prepare call is made in Factory.LoadResource.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static class ExceptionCase
    {
        /// <summary>
        /// It show the message of using mbr remote
        /// </summary>
        public static void ShowMsgUseMbrRemote()
        {
            try
            {
                // The smart remote name fills the placeholder of the message format, so without it
                // no box is shown at all.
                var smartRemote = ResourceLiveTV.Text(ResourceLiveTV.TextType.txt_smart_remote);
                if (smartRemote == null)
                {
                    FSLogger.Error("smartRemote is null");
                    return;
                }

                string headerMsg = ResourceLiveTV.Text(ResourceLiveTV.TextType.txt_notification);
                string stringFormat = ResourceLiveTV.Text(ResourceLiveTV.TextType.txt_uses_mbr_remote_msg);
                // Any exception thrown while formatting or building the box, such as from a null
                // format text, is caught below and only logged.
                string msg = string.Format(stringFormat, smartRemote);

                // One OK button with a null callback is the only choice.
                var msgBox = new MessageBox(headerMsg, msg, new List<MessageBox.Button>()   {
                    new MessageBox.Button(ResourceLiveTV.Text(ResourceLiveTV.TextType.txt_ok), null)
                },
                0,
                DimType.DIM_TYPE_FULLSCREEN);

                FSLogger.Debug("Show MBR_REMOTE_NOTIFY_MSG");
                msgBox.Show();
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't show message box %s1", e.Message);
            }
        }

        public static bool IsExceptCaseOfAutoPlay(PIGData data)
        {
            // True only when all three hold: the source is TV, the data is not TV Plus, and
            // LiveTVUtil reports that channel change is not available while recording. TV Plus
            // data, for example, always returns false.
            if (data.SourceType == SourceType.TV && !data.IsTVPlus && !LiveTVUtil.IsChChangeAvailableOnRecording(data.ActionData))
            {
                ShowToastPIGAutoPlayNotAvailable();
                return true;
            }

            return false;
        }

        static void ShowToastPIGAutoPlayNotAvailable()
        {
            new ToastPopup(ResourceLiveTV.Text(ResourceLiveTV.TextType.txt_channel_change_not_available)).Show();
        }

        public static void ShowRecordingStarted()
        {
            // Joins the recording text and the not-available text with one space into a single
            // toast.
            new ToastPopup(ResourceLiveTV.Text(ResourceLiveTV.TextType.txt_rec) + " " + ResourceLiveTV.Text(ResourceLiveTV.TextType.txt_channel_change_not_available)).Show();
        }
    }
}
