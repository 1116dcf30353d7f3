/*
 * Wraps the TV PVR library for recording files. Init registers a result callback, and that
 * callback turns recorder start, stop and add notifications into an "AddNewRecording" event
 * through EventMediator. The static queries ask UtilAPI about one file at a time. Each query
 * catches exceptions and falls back to a default answer, so callers always get a value.
 * IsShowFolderthumbnail combines file info, a parental rating setting read from vconf and a
 * local-recording check to decide whether a thumbnail may be requested.
 */
using System;
using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.Broadcast.Pvr.Types;
using PvrRegisterAPI = Tizen.TV.Broadcast.Pvr.RegisterAPI;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    public class MCPvrApi
    {
        public static void Init()
        {
            try
            {
                // The register API instance is obtained before the callback is registered through
                // the static RegisterAPI, and the returned instance is not kept.
                Tizen.TV.Broadcast.Pvr.PvrService.GetRegisterAPIInstance();                
                var resultCallback = new Tizen.TV.Broadcast.Pvr.Types.PvrServiceResultCb(recordingcallbackfunc);
                IntPtr resultCallbackUserData = new IntPtr(20);

                int ret = Tizen.TV.Broadcast.Pvr.RegisterAPI.RegisterPvrResultCb(
                    resultCallback, resultCallbackUserData);
            }
            catch (Exception e)
            {
                MCLogger.E("IsFileExpired get pvr infor error: [" + e.Message + "]");
            }
        }

        /// <summary>
        /// callback exam
        /// </summary>
        /// <param name="result"></param>
        /// <param name="userData"></param>
        private static void recordingcallbackfunc(PvrServiceResult result, IntPtr userData)
        {
            // Only the three recorder-availability notifications (start, stop and add) raise
            // "AddNewRecording", with a null payload. Every other method is only logged.
            MCLogger.Log($"recordingcallbackfunc start");
            PsMethod method = result.method;
            MCLogger.Log($"recordingcallbackfunc method: [{method}]");
            if(method == PsMethod.RECORDER_NOTIFY_AVAIL_RECORDING_START
                || method == PsMethod.RECORDER_NOTIFY_AVAIL_RECORDING_STOP
                || method == PsMethod.RECORDER_NOTIFY_AVAIL_RECORDING_ADD)
            {
                MCLogger.E($"recordingEvent new recording file is add, need refresh ");
                EventMediator.Trigger("AddNewRecording", null);
            }
        }

        public static bool IsFileExpired(string filePath)
        {
            bool isExpired = false;
            MCLogger.E("getUsbItem filePath: [" + filePath + "]");
            try
            {
                bool expired = false;
                int ret = UtilAPI.GetInstance().IsThisWholeFileExceededRetentionLimit(filePath, ref expired);
                MCLogger.E($"IsThisWholeFileExceededRetentionLimit result: [{ret}], bResult [{expired}]");
                // Whatever ret holds, the result ends up equal to expired. False stays false, and
                // true gives true in both inner branches. An exception leaves the result false.
                if (!expired)
                    isExpired = false;
                else
                {
                    if (ret == 1)
                        isExpired = expired;
                    else
                        isExpired = true;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("IsFileExpired get pvr infor error: [" + e.Message + "]");
            }
            MCLogger.E($"isFileExpired: [{isExpired}]");
            return isExpired;
        }

        /// <summary>
        /// Is recording
        /// valid for local pvr file
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static bool IsRecording(string filepath)
        {
            bool isRecording = false;
            try
            {
                // The call's return code is ignored. The answer is whatever the call wrote into
                // isRecording, or false if an exception was thrown.
                UtilAPI.GetInstance().IsRecordingFile(filepath, ref isRecording);
            }
            catch (Exception e)
            {
                MCLogger.E("exception error: " + e.Message);
            }

            MCLogger.E($" IsRecording: isRecording : [{isRecording}]");
            return isRecording;
        }

        /// <summary>
        /// IsCIThumb is recording
        /// valid for local pvr file
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static PsPvrThumbType IsCIThumb(string filepath)
        {
            bool cithumb = false;
            PsPvrThumbType type = default(PsPvrThumbType);
            try
            {
                // Only type is returned. The cithumb flag filled by the same call is logged but
                // not passed back. On an exception, the result is default(PsPvrThumbType).
                var ret = UtilAPI.GetInstance().GetCIThumbType(filepath, ref type, ref cithumb);
                MCLogger.E($"ret = {ret}, recordingUri = [{filepath}], type = [{type}], result = [{cithumb}]");
            }
            catch (Exception e)
            {
                MCLogger.E("exception error: " + e.Message);
            }
            return type;
        }
        /// <summary>
        /// Whether a thumbnail may be requested for the file.
        /// true : not a pvr file, or a pvr file recorded on this device that is neither locked nor rating-locked
        /// false: locked, rating-locked, or imported from another device
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static bool IsShowFolderthumbnail(string filepath)
        {
            PvrFileInfo fileInfo = default(PvrFileInfo);
            int ret = 0;
            try
            {
                ret = UtilAPI.GetInstance().GetPvrFileInfo(filepath, ref fileInfo);
            }
            catch (Exception e)
            {
                MCLogger.E("exception error: " + e.Message);
            }

            // A nonzero return code means the file is treated as a non-PVR file, which is always
            // allowed a thumbnail. An exception leaves ret at 0, so the checks below still run
            // against fileInfo at its default.
            if (ret != 0)
            {
                MCLogger.E("Get pvr file info failed.it's not pvr file.");
                return true;
            }

            MCLogger.E("it's pvr file = " + fileInfo.ToString());
            MCLogger.E("pstPvr->flag_locked = " + fileInfo.flagLocked.ToString());
            MCLogger.E("pstPvr->rating = " + fileInfo.rating.ToString());
            if (fileInfo.flagLocked == 1)
            {
                MCLogger.E("the file was locked,don't request it thumbnail!");
                return false;
            }

            // A rated file is compared with the rating-lock value from vconf, and rating 255 is
            // exempt. For example, with a lock value of 12, rating 15 returns false, while ratings
            // 10 and 255 fall through to true. Rated files skip the local-recording check.
            if (fileInfo.rating > 0)
            {
                int lockValue = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PROGRAM_RATING_LOCK_DVB);
                MCLogger.E($"lockValue: [{lockValue}]");
                if (fileInfo.rating >= lockValue && fileInfo.rating != 255)
                {
                    MCLogger.E("don't request it thumbnail!");
                    return false;
                }
            }
            else
            {
                // An unrated file must have been recorded on this TV. If the check itself throws,
                // the exception is logged and the method falls through to true.
                bool recordedLocal = false;
                try
                {
                    UtilAPI.GetInstance().IsFileRecordedLocal(filepath, ref recordedLocal);
                    if (!recordedLocal)
                    {
                        MCLogger.E("the file was not record in current TV,don't request it thumbnail!");
                        return false;
                    }
                }
                catch (Exception e)
                {
                    MCLogger.E("exception error: " + e.Message);
                }
            }
            return true;
        }
    }
}
