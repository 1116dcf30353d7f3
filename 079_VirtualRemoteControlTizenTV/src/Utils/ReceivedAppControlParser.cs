/*
 * Turns a received app control into a ControlUICommand that says whether the remote-control UI
 * should show, show a specific layout, or hide. Parse starts from a default show command and reads
 * the extra-data keys in a fixed order. "type" picks the category and layout through three
 * matchers tried in turn, "launch_mode" sets the show reason, and "cmd" overrides the kind.
 * "skipdone" and "tts" are passed on to the system info manager. That manager supplies the region,
 * source, CEC, MHEG and touch-control state that decide layouts and the final kind.
 */
using System.Runtime.InteropServices;
using Tizen.Applications;
using Tizen.TV.FLUX;
using VirtualRemoteControl.Core.Infrastructures;
using VirtualRemoteControl.Core.Shared;

namespace VirtualRemoteControl.TizenTV.Utils
{
    public class ReceivedAppControlParser
    {
        private IServiceManager _svcMgr;
        private ILogger _logger;
        private IKPILogger _kpi;
        private ISystemInfoManager _sysMgr;

        /// <summary>
        /// All three collaborators are taken from the service manager once, here. The manager must
        /// already expose them when the parser is built.
        /// </summary>
        public ReceivedAppControlParser(IServiceManager svcMgr)
        {
            _svcMgr = svcMgr;
            _logger = _svcMgr.Logger;
            _kpi = _svcMgr.KPILogger;
            _sysMgr = _svcMgr.SystemInfoManager;
        }

        public ControlUICommand Parse(ReceivedAppControl appControl)
        {
            // Runs on every call, even when appControl is null, before any key is read.
            _sysMgr.CheckAovMode();

            // These defaults are returned unchanged when appControl or its extra data is null: a
            // plain kShow with every other field unknown or none.
            var cmd = new ControlUICommand
            {
                kind = CommandKind.kShow,
                showReason = ShowReason.kUnknown,
                caller = CallerKind.kUnknown,
                category = CategoryKind.kUnknown,
                layout = LayoutKind.kNone,
                menuItemId = MenuItemId.kUnknown
            };
            if (appControl != null)
            {
                _logger.Info("CallerAppId=" + appControl.CallerApplicationId);

                var extraData = appControl.ExtraData;
                if (extraData != null)
                {
                    // Logs every extra-data key and its value before any of them are interpreted.
                    var items = extraData.GetKeys();
                    foreach (var item in items)
                    {
                        var value = extraData.Get<string>(item);
                        _logger.Info(item + "=" + value);
                    }

                    // A "type" key first switches the kind to kShowLayout. ParseCategoryAndLayout
                    // can then lower it to kHide when the type doesn't match.
                    if (extraData.TryGet("type", out string type))
                    {
                        cmd.kind = CommandKind.kShowLayout;
                        ParseCategoryAndLayout(type, ref cmd);
                    }

                    if (extraData.TryGet("launch_mode", out string launchMode))
                    {
                        cmd.showReason = ParseLaunchMode(launchMode);
                    }

                    // This runs after type parsing, so "cmd" replaces whatever kind the type
                    // produced. "show" gives kShowLayout even for an unknown type, and any other
                    // value gives kHide.
                    if (extraData.TryGet("cmd", out string showCommand))
                    {
                        cmd.kind = ParseCommandKind(showCommand);
                    }

                    // The skipdone and tts calls happen only when their key is present. A missing
                    // key leaves the system info manager's setting as it was.
                    if (extraData.TryGet("skipdone", out string skipdone))
                    {
                        _sysMgr.InitializeSkipDone(ParseSkip(skipdone));
                    }

                    if (extraData.TryGet("tts", out string tts))
                    {
                        _sysMgr.InitializeSkipTts(ParseSkip(tts));
                    }

                    // Checked last, and it overrides every earlier choice: when touch control is
                    // off, the command is kHide whatever "type" or "cmd" said. This check only
                    // runs when extra data exists.
                    if (!_sysMgr.IsTouchControl())
                    {
                        cmd.kind = CommandKind.kHide;
                    }
                    _logger.Info($"{cmd}");
                }
            }
            return cmd;
        }

        /// <summary>
        /// Needs an exact, case-sensitive match. "Skip", an empty string or any other value gives
        /// false.
        /// </summary>
        private bool ParseSkip(string text)
        {
            if (text == "skip")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only "show" produces a visible kind. "hide" and every unrecognised value both map to
        /// kHide.
        /// </summary>
        private CommandKind ParseCommandKind(string text)
        {
            switch (text)
            {
                case "show":
                    {
                        return CommandKind.kShowLayout;
                    }
                case "hide":
                    {
                        return CommandKind.kHide;
                    }
                default:
                    break;
            }
            return CommandKind.kHide;
        }

        /// <summary>
        /// The matchers run in the order numeric, color, playback, and the first one that returns
        /// true sets the category; later ones are skipped. Each matcher writes cmd.layout only on
        /// success, so after a failure layout stays kNone. An unmatched type sets the kind to
        /// kHide, though a later "cmd" key can reverse that.
        /// </summary>
        private void ParseCategoryAndLayout(string text, ref ControlUICommand cmd)
        {
            _logger.Error($"ParseCategoryAndLayout: {text}, {cmd}");

            if (ParseLayoutForCategoryNumericPadSolo(text, ref cmd.layout))
            {
                cmd.category = CategoryKind.kNumericPadSolo;
            }
            else if (ParseLayoutForCategoryColorPadSolo(text, ref cmd.layout))
            {
                cmd.category = CategoryKind.kColorPadSolo;
            }
            else if (ParseLayoutForCategoryPlaybackPad(text, ref cmd.layout))
            {
                cmd.category = CategoryKind.kPlaybackPad;
            }
            else
            {
                _logger.Error("unknow " + text);
                cmd.kind = CommandKind.kHide;
            }

            _logger.Info($"convert {text} to category={cmd.category}, layout={cmd.layout}");

        }

        /// <summary>
        /// Example: type "playback" with source kHdmi2 and IsRegionKRUS false gives kPlaybackPad;
        /// the same source with IsRegionKRUS true gives kPlaybackPadKRUS. Any other source that
        /// isn't component or CEC, with MHEG not running, returns false and leaves layout as it
        /// was.
        /// </summary>
        private bool ParseLayoutForCategoryPlaybackPad(string text, ref LayoutKind layout)
        {
            _logger.Info($"convert {text}, layout={layout}");

            bool ret = true;
            // These two calls run for any text that reaches this matcher, including text that then
            // fails. So any type that isn't numeric or color also refreshes the source stored on
            // the KPI logger.
            _sysMgr.CheckCecHasActiveSource();
            _kpi.Source = _sysMgr.GetCurrentSourceKind();

            switch (text)
            {
                case "playback":
                    {
                        // A CEC source always qualifies. Other sources qualify only if they are
                        // HDMI 1 to 6 or component, or if MHEG is running.
                        if (IsCecSource(_kpi.Source))
                        {
                            if (_sysMgr.IsRegionKRUS())
                            {
                                layout = LayoutKind.kPlaybackPadKRUS;
                            }
                            else
                            {
                                layout = LayoutKind.kPlaybackPad;
                            }
                        }
                        else
                        {
                            if (_kpi.Source == SourceKind.kHdmi1 ||
                                _kpi.Source == SourceKind.kHdmi2 ||
                                _kpi.Source == SourceKind.kHdmi3 ||
                                _kpi.Source == SourceKind.kHdmi4 ||
                                _kpi.Source == SourceKind.kHdmi5 ||
                                _kpi.Source == SourceKind.kHdmi6 ||
                                _kpi.Source == SourceKind.kComponent ||
                                _sysMgr.IsMhegRunning())
                            {
                                if (_sysMgr.IsRegionKRUS())
                                {
                                    layout = LayoutKind.kPlaybackPadKRUS;
                                }
                                else
                                {
                                    layout = LayoutKind.kPlaybackPad;
                                }
                            }
                            else
                            {
                                ret = false;
                            }
                        }

                    }
                    break;
                // This type never fails to match; IsValsalin only picks which pad variant is used.
                case "playback_data_service":
                    {
                        if (_sysMgr.IsValsalin())
                        {
                            layout = LayoutKind.kPlaybackDataServicePadValsalin;
                        }
                        else
                        {
                            layout = LayoutKind.kPlaybackDataServicePad;
                        }
                    }
                    break;
                default:
                    {
                        ret = false;
                    }
                    break;
            }

            _logger.Info($"{ret}");
            return ret;
        }

        /// <summary>
        /// Only the exact text "color" matches, and IsRegionEU then picks the EU variant.
        /// </summary>
        private bool ParseLayoutForCategoryColorPadSolo(string text, ref LayoutKind layout)
        {
            bool ret = true;
            if (text == "color")
            {
                if (_sysMgr.IsRegionEU())
                {
                    layout = LayoutKind.kColorPadSoloEU;
                }
                else
                {
                    layout = LayoutKind.kColorPadSolo;
                }
            }
            else
            {
                ret = false;
            }
            _logger.Info($"{ret}");
            return ret;
        }

        /// <summary>
        /// Maps the NUM_* names to the live, external and web-app numeric layouts. NUM_DEFAULT
        /// picks the TTX variant when IsTTXSupport is true, and MBR_NUM_DEFAULT gives the same
        /// layout as NUM_EXT.
        /// </summary>
        private bool ParseNumericLayoutForTest(string text, ref LayoutKind layout)
        {
            bool ret = true;
            switch (text)
            {
                case "NUM_LIVE": { layout = LayoutKind.kNumLive; } break;
                case "NUM_LIVE_TTX": { layout = LayoutKind.kNumLiveTTX; } break;
                case "NUM_EXT": { layout = LayoutKind.kNumExt; } break;
                case "NUM_DEFAULT":
                    {
                        if (_sysMgr.IsTTXSupport())
                        {
                            layout = LayoutKind.kNumLiveTTX;
                        }
                        else
                        {
                            layout = LayoutKind.kNumLive;
                        }
                    }
                    break;
                case "NUM_DEFAULT_EU":
                    {
                        layout = LayoutKind.kNumLiveNumericOnlyDTVandHDMI;
                    }
                    break;
                case "NUM_WEBAPP": { layout = LayoutKind.kNumLiveNumericWebApp; } break;
                case "MBR_NUM_DEFAULT": { layout = LayoutKind.kNumExt; } break;
                default: ret = false; break;
            }
            _logger.Info($"{ret}");
            return ret;
        }

        /// <summary>
        /// Several aliases share one case; for example, "number_zip", "NUM_ZIP" and "NumPad_ZIP"
        /// all give the ZIP pad. Each match then picks the RTL or LTR variant from the system UI
        /// direction. The log line runs even when nothing matches, and then shows the unchanged
        /// incoming layout.
        /// </summary>
        private bool ParseLayoutForCategoryNumericPadSolo(string text, ref LayoutKind layout)
        {
            bool ret = true;
            switch (text)
            {
                case "NUM_IP":
                case "NumPad_IP":
                    {
                        if (IsRTL())
                        {
                            layout = LayoutKind.kNumericPadSoloIP_RTL;
                        }
                        else
                        {
                            layout = LayoutKind.kNumericPadSoloIP_LTR;
                        }
                    }
                    break;
                case "NUM_PIN":
                case "NumPad_PIN":
                    {
                        if (IsRTL())
                        {
                            layout = LayoutKind.kNumericPadSoloPIN_RTL;
                        }
                        else
                        {
                            layout = LayoutKind.kNumericPadSoloPIN_LTR;
                        }
                    }
                    break;
                case "number_zip":
                case "NUM_ZIP":
                case "NumPad_ZIP":
                    {
                        if (IsRTL())
                        {
                            layout = LayoutKind.kNumericPadSoloZIP_RTL;
                        }
                        else
                        {
                            layout = LayoutKind.kNumericPadSoloZIP_LTR;
                        }
                    }
                    break;
                case "NUM_SPIN":
                case "NumPad_SpinCtrl":
                    {
                        if (IsRTL())
                        {
                            layout = LayoutKind.kNumericPadSoloSPINCTRL_RTL;
                        }
                        else
                        {
                            layout = LayoutKind.kNumericPadSoloSPINCTRL_LTR;
                        }
                    }
                    break;
                case "NumPad_Date_Time":
                    {
                        if (IsRTL())
                        {
                            layout = LayoutKind.kNumericPadSoloDateTime_RTL;
                        }
                        else
                        {
                            layout = LayoutKind.kNumericPadSoloDateTime_LTR;
                        }
                    }
                    break;
                case "NumPad_BasicPicker":
                    {
                        if (IsRTL())
                        {
                            layout = LayoutKind.kNumericPadSoloBasicPicker_RTL;
                        }
                        else
                        {
                            layout = LayoutKind.kNumericPadSoloBasicPicker_LTR;
                        }
                    }
                    break;
                default: ret = false; break;
            }

            _logger.Info($"{ret}, {layout}");
            return ret;
        }

        /// <summary>
        /// Matches only "secure", which sets kSecurePad. Any other text leaves layout untouched.
        /// </summary>
        private bool ParseSecureLayoutForTest(string text, ref LayoutKind layout)
        {
            bool found = false;
            if (text == "secure")
            {
                layout = LayoutKind.kSecurePad;
                found = true;
            }
            _logger.Info($"{found}");
            return found;
        }

        /// <summary>
        /// Four key-style modes map to kRemoconKey and "playback_key" maps to kPlaybackKey.
        /// Anything else, including an empty string, maps to kUnknown.
        /// </summary>
        private ShowReason ParseLaunchMode(string text)
        {
            ShowReason ret;
            switch (text)
            {
                case "display_number-more_key":
                case "more_key":
                case "color_key":
                case "mycolor_key":
                    {
                        ret = ShowReason.kRemoconKey;
                    }
                    break;
                case "playback_key":
                    {
                        ret = ShowReason.kPlaybackKey;
                    }
                    break;
                default:
                    {
                        ret = ShowReason.kUnknown;
                    }
                    break;
            }
            _logger.Info($"convert {text} to {ret}");
            return ret;
        }

        /// <summary>
        /// Only kCec counts here. HDMI sources are handled separately in the playback matcher.
        /// </summary>
        private bool IsCecSource(SourceKind source)
        {
            return source == SourceKind.kCec;
        }

        /// <summary>
        /// Reads the system UI direction on every call, so each parse uses the current setting.
        /// </summary>
        private bool IsRTL()
        {
            return (SystemProperty.Instance.UIDirection == UIDirection.LayoutRtl);
        }
    }

}
