/*
 * Supplies icon paths for each activity mode. GetActivityModeResource looks a mode up by its
 * member name in activityModeResourceTable and turns each of the three slots into a full path
 * through ResourcePath. A failed lookup is logged and leaves the out value null.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static partial class ResourceSource
    {
        /// <summary>
        /// Table keys come from ToString, so a member and its table entry must keep the same name;
        /// every member currently has an entry.
        /// </summary>
        public enum MbrActivityMode
        {
            STB = 0,
            BD,
            HTSOut,
            HTSIn,
            STBHTS,
            BDHTS,
            OTT,
            OTTHTS,
            GAME,
            GAMEHTS
        };

        /// <summary>
        /// Every mode has an entry, all modes that include a home theater share one icon, and Item3
        /// is null throughout.
        /// </summary>
        private static readonly Dictionary<string, Tuple<string, string, string>> activityModeResourceTable =
            new Dictionary<string, Tuple<string, string, string>>()
            {
                {
                    MbrActivityMode.STB.ToString(),
                    new Tuple<string, string, string> (PRINCIPLE_PATH + "i_icon_device_m_cablebox.svg", PRINCIPLE_PATH + "i_icon_device_m_cablebox.svg", null)
                },
                {
                    MbrActivityMode.BD.ToString(),
                    new Tuple<string, string, string> (PRINCIPLE_PATH + "i_icon_device_m_blueray.svg", PRINCIPLE_PATH + "i_icon_device_m_blueray.svg", null)
                },
                {
                    MbrActivityMode.HTSOut.ToString(),
                    new Tuple<string, string, string> (PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", null)
                },
                {
                    MbrActivityMode.HTSIn.ToString(),
                    new Tuple<string, string, string> (PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", null)
                },
                {
                    MbrActivityMode.STBHTS.ToString(),
                    new Tuple<string, string, string> (PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", null)
                },
                {
                    MbrActivityMode.BDHTS.ToString(),
                    new Tuple<string, string, string> (PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", null)
                },
                {
                    MbrActivityMode.OTT.ToString(),
                    new Tuple<string, string, string> (PRINCIPLE_PATH + "i_icon_device_m_streamingmediaplayer.svg", PRINCIPLE_PATH + "i_icon_device_m_streamingmediaplayer.svg", null)
                },
                {
                    MbrActivityMode.OTTHTS.ToString(),
                    new Tuple<string, string, string> (PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", null)
                },
                {
                    MbrActivityMode.GAME.ToString(),
                    new Tuple<string, string, string> (PRINCIPLE_PATH + "i_icon_device_m_gamepad.svg", PRINCIPLE_PATH + "i_icon_device_m_gamepad.svg", null)
                },
                {
                    MbrActivityMode.GAMEHTS.ToString(),
                    new Tuple<string, string, string> (PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", null)
                }
            };

        /// <summary>
        /// Because Item3 is null everywhere, ResourcePath returns null and info.Item3 is always
        /// null. An integer cast to a value outside the enum turns into a digit string, misses the
        /// table and leaves info null after logging.
        /// </summary>
        public static void GetActivityModeResource(MbrActivityMode modeType, out Tuple<string, string, string> info)
        {
            try
            {
                info = new Tuple<string, string, string>(ResourcePath(activityModeResourceTable[modeType.ToString()].Item1),
                                                                ResourcePath(activityModeResourceTable[modeType.ToString()].Item2),
                                                                ResourcePath(activityModeResourceTable[modeType.ToString()].Item3));
            }
            catch(KeyNotFoundException e)
            {
                FSLogger.InfoC("KeyNotFoundException : %s1", e.Message);
                info = null;
            }
            catch(Exception e)
            {
                FSLogger.Exception(e);
                info = null;
            }
        }
    }
}
