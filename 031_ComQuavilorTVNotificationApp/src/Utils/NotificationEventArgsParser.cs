/*
 * Logs the contents of a notification event for diagnostics and changes no state. Parse walks the
 * event in a fixed order: extra-data bundles by key, the basic fields, the active style with its
 * buttons, progress, then accessory sound settings. Each step returns early on missing data, so an
 * absent part does not stop the later steps. Nothing is returned to the caller.
 */
using System;
using Tizen.Applications;
using Tizen.Applications.NotificationEventListener;

namespace Com.Quavilor.TV.NotificationApp.Utils
{
    public class NotificationEventArgsParser
    {
        /// <summary>
        /// The order only sets the order of the log lines; no step reads anything another step
        /// produced.
        /// </summary>
        public void Parse(NotificationEventArgs e)
        {
            ParseExtraData(e);

            ParseBasicInfo(e);

            ParseActiveStyleArgs(e);

            ParseProgressArgs(e);

            ParseAccessoryArgs(e);
        }

        private void ParseExtraData(NotificationEventArgs e)
        {
            // Each extra-data key is logged before matching, so keys with no case still appear in
            // the log.
            var extraDataKeys = e.ExtraDataKey;
            foreach (var key in extraDataKeys)
            {
                NotiLogger.Info($"{key}");
                var extraDataValue = e.GetExtraData(key);

                // Keys are matched exactly. Every known key except imageonly_layout_info goes to a
                // handler that only dumps its bundle.
                switch (key)
                {
                    case "vd_details":
                        ParseVDDetails(extraDataValue);
                        break;
                    case "noti_type":
                        ParserNotiType(extraDataValue);
                        break;
                    case "addition_info":
                        ParseAdditionInfo(extraDataValue);
                        break;
                    case "pin_info":
                        ParsePinInfo(extraDataValue);
                        break;
                    case "video_info":
                        ParseVideoInfo(extraDataValue);
                        break;
                    case "time_info":
                        ParseTimeInfo(extraDataValue);
                        break;
                    case "imageonly_layout_info":
                        ParseImageOnlyLayoutInfo(extraDataValue);
                        break;
                    case "pair_info":
                        ParsePairInfo(extraDataValue);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Dumps every entry as key=value and reads each value as a string. A null bundle logs
        /// nothing.
        /// </summary>
        private void PrintBundle(Bundle bundle)
        {
            if (bundle == null) { return; }
            foreach (var key in bundle.Keys)
            {
                var value = bundle.GetItem<string>(key);
                NotiLogger.Info($"{key}={value}");
            }
        }

        private void ParseVDDetails(Bundle bundle)
        {
            PrintBundle(bundle);
        }

        private void ParserNotiType(Bundle bundle)
        {
            PrintBundle(bundle);
        }

        private void ParseAdditionInfo(Bundle bundle)
        {
            PrintBundle(bundle);
        }

        private void ParsePinInfo(Bundle bundle)
        {
            PrintBundle(bundle);
        }

        private void ParseVideoInfo(Bundle bundle)
        {
            PrintBundle(bundle);
        }

        private void ParseTimeInfo(Bundle bundle)
        {
            PrintBundle(bundle);
        }

        private void ParsePairInfo(Bundle bundle)
        {
            PrintBundle(bundle);
        }

        /// <summary>
        /// Unlike the other handlers, this one logs a warning for a null bundle. It only looks at
        /// the keys listed in the switch and skips any others silently.
        /// </summary>
        private void ParseImageOnlyLayoutInfo(Bundle bundle)
        {
            if (bundle == null)
            {
                NotiLogger.Warn($"bundle is null");
                return;
            }

            foreach (var key in bundle.Keys)
            {
                switch (key)
                {
                    case "is_frame_image":
                        var isFrame = bundle.GetItem<string>(key);
                        NotiLogger.Info($"{key}={isFrame}");
                        break;
                    case "normal_image_url":
                        var normal_image = bundle.GetItem<string>(key);
                        NotiLogger.Info($"{key}={normal_image}");
                        break;
                    case "json_image_url":
                        var json_image = bundle.GetItem<string>(key);
                        NotiLogger.Info($"{key}={json_image}");
                        break;
                    case "array_image_folder":
                        var array_image_folder = bundle.GetItem<string>(key);
                        NotiLogger.Info($"{key}={array_image_folder}");
                        break;
                    case "array_image_files":
                        var array_image_files = bundle.GetItem<string[]>(key);
                        break;
                }
            }
        }

        private void ParseBasicInfo(NotificationEventArgs e)
        {
            // All basic fields go into a single log line. The CheckBox field is written under the
            // label HasCheckBox.
            NotiLogger.Info($"UniqueNumber={e.UniqueNumber}, AppID={e.AppID}, Title={e.Title}, Content={e.Content}, Icon={e.Icon}, SubIcon={e.SubIcon}, IsTimeStampVisible={e.IsTimeStampVisible},  TimeStamp={e.TimeStamp}, Count={e.Count}, Tag={e.Tag}, IsOngoing={e.IsOngoing}, IsVisible={e.IsVisible}, HasEventFlag={e.HasEventFlag}, HasCheckBox={e.CheckBox}, CheckedValue={e.CheckedValue}");
        }

        // GetStyle() could throw ArgumentException if the style is null
        private void ParseActiveStyleArgs(NotificationEventArgs e)
        {
            NotificationEventArgs.ActiveStyleArgs activeStyleArgs = null;

            // A missing active style ends this step with a warning, whether GetStyle throws or
            // returns null. The progress and accessory steps still run afterwards.
            try
            {
                activeStyleArgs = e.GetStyle<NotificationEventArgs.ActiveStyleArgs>();
            }
            catch (ArgumentException ae)
            {
                NotiLogger.Warn(ae.Message);
                return;
            }

            if (activeStyleArgs == null)
            {
                NotiLogger.Warn($"activeStyleArgs is null");
                return;
            }

            // The two timeouts are printed with an "s" suffix.
            NotiLogger.Info($"IsAutoRemove={activeStyleArgs.IsAutoRemove}, DefaultButton={activeStyleArgs.DefaultButton}, HideTimeout={activeStyleArgs.HideTimeout}s, DeleteTimeout={activeStyleArgs.DeleteTimeout}s");
            var buttons = activeStyleArgs.Button;
            // A null list and an empty list both return at this point. The final DefaultButton
            // line therefore appears only when at least one button exists.
            if (buttons == null)
            {
                NotiLogger.Warn($"button list is null");
                return;
            }

            if (buttons.Count == 0)
            {
                NotiLogger.Warn($"no buttons");
                return;
            }

            foreach (var btnAction in buttons)
            {
                NotiLogger.Info($"Index={btnAction.Index}, Text={btnAction.Text}");
            }
            if (activeStyleArgs.DefaultButton == ButtonIndex.None)
            {
                NotiLogger.Warn($"DefaultButton not set, we choose the first one as the default button");
            }

            NotiLogger.Info($"DefaultButton={activeStyleArgs.DefaultButton}");
        }

        private void ParseProgressArgs(NotificationEventArgs e)
        {
            // A notification without progress data is logged as a warning.
            NotificationEventArgs.ProgressArgs progressArgs = e.Progress;
            if (progressArgs == null)
            {
                NotiLogger.Warn($"progressArgs null");
                return;
            }

            NotiLogger.Info($"Category={progressArgs.Category}, Current={progressArgs.Current}, Max={progressArgs.Max}");
        }

        private void ParseAccessoryArgs(NotificationEventArgs e)
        {
            // Missing accessory data returns silently, unlike the progress step.
            NotificationEventArgs.AccessoryArgs accessoryArgs = e.Accessory;
            if (accessoryArgs == null)
            {
                return;
            }

            NotiLogger.Info($"SoundOption={accessoryArgs.SoundOption}, SoundPath={accessoryArgs.SoundPath}");
            //Not Support Vibration Now
        }
    }
}
