/*
 * Supplies the data for the source edit menu: its fixed texts, the five selectable device types
 * with their icons, and the icon set for a chosen type. EditMenu merges a caller's payload with
 * these tables into one JSON string, while GetEditMenuResource and EditMenuItemTitle look up a
 * single type. Both tables are keyed by enum member name. Because
 * IsBDPlayerReplacedWithExternalDevice is read as the tables are built, it fixes the disc player
 * label and icons for the process.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using System;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static partial class ResourceSource
    {
        /// <summary>
        /// Member names double as table keys through ToString. None is -1 and has no table entry;
        /// UNKNOWN shares its value, so the two compare equal.
        /// </summary>
        public enum EditMenuItem
        {
            None = -1,
            CABLE_BOX = 0,
            GAME_CONSOLE,
            PC,
            DISC_PLAYER,
            HOME_THEATER,
            // The name the source components (013) use.
            UNKNOWN = None,
        };

        /// <summary>
        /// Fixed popup texts and device type labels, stored as text IDs and translated where they
        /// are used.
        /// </summary>
        private static readonly Dictionary<string, string> editMenuResource = new Dictionary<string, string>()
            {
                { "popupTitle", "COM_TV_SID_EDIT_DEVICE_TYPE_KR_DEVICE" },
                { "deviceIcon", "TV_SID_DEVICE_ICON" },
                { "editName", "COM_TV_DEVICE_NAME" },
                { "ok", "COM_SID_OK" },
                { "mixItems", "COM_TV_SID_MIX_ITEMS"},
                { EditMenuItem.CABLE_BOX.ToString(), "TV_SID_SOURCE_CABLE_BOX" },
                { EditMenuItem.GAME_CONSOLE.ToString(), "TV_SID_GAME_CONSOLE" },
                { EditMenuItem.PC.ToString(), "COM_SID_PC" },
                { EditMenuItem.DISC_PLAYER.ToString(), IsBDPlayerReplacedWithExternalDevice ? "COM_SID_EXTERNAL_DEVICE" : "COM_TV_BLU_RAY_PLAYER" },
                { EditMenuItem.HOME_THEATER.ToString(), "TV_SID_HOME_THEATER_SYSTEM" }
            };

        /// <summary>
        /// One element of deviceDataList: the enum name, the translated label and the resolved icon
        /// path.
        /// </summary>
        private class DeviceData
        {
            public string enumType { get; set; } = null;
            public string name { get; set; } = null;
            public string iconPath { get; set; } = null;
            public DeviceData(string enumType, string name, string iconPath)
            {
                this.enumType = enumType;
                this.name = name;
                this.iconPath = iconPath;
            }
        }

        /// <summary>
        /// Three icon variants per device type; GetEditMenuResource returns all three, while
        /// EditMenu uses only Item1. Only DISC_PLAYER has different variants, and when the disc
        /// player is replaced by an external device all three become the HDMI icon.
        /// </summary>
        private static readonly Dictionary<string, Tuple<string, string, string>> editMenuResourceTable =
            new Dictionary<string, Tuple<string, string, string>>()
            {
                {
                    EditMenuItem.CABLE_BOX.ToString(),
                    new Tuple<string, string, string> (PRINCIPLE_PATH + "i_icon_device_m_cablebox.svg", PRINCIPLE_PATH + "i_icon_device_m_cablebox.svg", PRINCIPLE_PATH + "i_icon_device_m_cablebox.svg")
                },
                {
                    EditMenuItem.GAME_CONSOLE.ToString(),
                    new Tuple<string, string, string> (PRINCIPLE_PATH + "i_icon_device_m_gamepad.svg", PRINCIPLE_PATH + "i_icon_device_m_gamepad.svg", PRINCIPLE_PATH + "i_icon_device_m_gamepad.svg")
                },
                {
                    EditMenuItem.PC.ToString(),
                    new Tuple<string, string, string> (PRINCIPLE_PATH + "i_icon_device_m_pc.svg", PRINCIPLE_PATH + "i_icon_device_m_pc.svg", PRINCIPLE_PATH + "i_icon_device_m_pc.svg")
                },
                {
                    EditMenuItem.DISC_PLAYER.ToString(),
                    new Tuple<string, string, string> (IsBDPlayerReplacedWithExternalDevice ? PRINCIPLE_PATH + "i_icon_device_m_hdmi.svg" : PRINCIPLE_PATH + "i_icon_device_m_discplayer.svg", IsBDPlayerReplacedWithExternalDevice ? PRINCIPLE_PATH + "i_icon_device_m_hdmi.svg" : PRINCIPLE_PATH + "i_icon_device_m_blueray.svg", IsBDPlayerReplacedWithExternalDevice ? PRINCIPLE_PATH + "i_icon_device_m_hdmi.svg" : PRINCIPLE_PATH + "i_icon_device_m_blueray.svg")
                },
                {
                    EditMenuItem.HOME_THEATER.ToString(),
                    new Tuple<string, string, string> (PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg")
                }
            };

        /// <summary>
        /// The payload must carry sourceId, sourceNumber, mbrIndex, deviceType, sourceName,
        /// ReplacedSourceName, sourceTypeName and sourceIcon. A missing key is caught and logged,
        /// and the method then returns an empty string. The value "none" for deviceType or
        /// ReplacedSourceName is sent as an empty string.
        /// </summary>
        public static string EditMenu( Dictionary<string, string> payload)
        {
            try
            {
                var data = new Dictionary<string, object>();

                var editSourceInfo = new Dictionary<string, object>();
                editSourceInfo.Add("sourceId", payload["sourceId"]);
                editSourceInfo.Add("sourceNumber", payload["sourceNumber"]);
                editSourceInfo.Add("mbrIndex", payload["mbrIndex"]);
                editSourceInfo.Add("deviceType", payload["deviceType"] == "none" ? "" : payload["deviceType"]);
                editSourceInfo.Add("sourceName", payload["sourceName"]);
                editSourceInfo.Add("ReplacedSourceName", payload["ReplacedSourceName"] == "none" ? "" : payload["ReplacedSourceName"]);
                
                var sourceData = new Dictionary<string, object>()
                {
                    {"enumType", "" },
                    {"name", payload["sourceTypeName"] },
                    {"iconPath", payload["sourceIcon"] }
                };
                editSourceInfo.Add("sourceData", sourceData);
                data.Add("editSourceInfo", editSourceInfo);

                var fixedInfo = new Dictionary<string, object>();
                fixedInfo.Add("popupTitle", ResourceHelper.Text(editMenuResource["popupTitle"]));
                fixedInfo.Add("deviceIcon", ResourceHelper.Text(editMenuResource["deviceIcon"]));
                fixedInfo.Add("editName", ResourceHelper.Text(editMenuResource["editName"]));
                fixedInfo.Add("ok", ResourceHelper.Text(editMenuResource["ok"]));
                fixedInfo.Add("mixItems", ResourceHelper.Text(editMenuResource["mixItems"]));
                data.Add("fixedInfo", fixedInfo);

                var deviceData = new List<DeviceData>();
                deviceData.Add(new DeviceData(EditMenuItem.CABLE_BOX.ToString(), 
                    ResourceHelper.Text(editMenuResource[EditMenuItem.CABLE_BOX.ToString()]), 
                    ResourcePath(editMenuResourceTable[EditMenuItem.CABLE_BOX.ToString()].Item1)));
                deviceData.Add(new DeviceData(EditMenuItem.GAME_CONSOLE.ToString(), 
                    ResourceHelper.Text(editMenuResource[EditMenuItem.GAME_CONSOLE.ToString()]), 
                    ResourcePath(editMenuResourceTable[EditMenuItem.GAME_CONSOLE.ToString()].Item1)));
                deviceData.Add(new DeviceData(EditMenuItem.PC.ToString(), 
                    ResourceHelper.Text(editMenuResource[EditMenuItem.PC.ToString()]), 
                    ResourcePath(editMenuResourceTable[EditMenuItem.PC.ToString()].Item1)));
                deviceData.Add(new DeviceData(EditMenuItem.DISC_PLAYER.ToString(),
                    ResourceHelper.Text(editMenuResource[EditMenuItem.DISC_PLAYER.ToString()]), 
                    ResourcePath(editMenuResourceTable[EditMenuItem.DISC_PLAYER.ToString()].Item1)));
                deviceData.Add(new DeviceData(EditMenuItem.HOME_THEATER.ToString(), 
                    ResourceHelper.Text(editMenuResource[EditMenuItem.HOME_THEATER.ToString()]), 
                    ResourcePath(editMenuResourceTable[EditMenuItem.HOME_THEATER.ToString()].Item1)));

                // The device list is serialized on its own and added as a string, so the outer
                // JSON holds it as an encoded JSON string rather than as a nested array.
                var deviceDataStr = JsonMap.Serialize(deviceData);
                data.Add("deviceDataList", deviceDataStr);

                return JsonMap.Serialize(data);
            }
            catch(KeyNotFoundException e)
            {
                FSLogger.InfoC("KeyNotFoundException : %s1", e.Message);
            }
            catch(Exception e)
            {
                FSLogger.Exception(e);
            }

            return "";
        }

        /// <summary>
        /// For None, the second slot is the launcher entry's icon for sourceType, falling back to
        /// the common HDMI icon. The first slot is null, and the third is ResourcePath of a null
        /// name, hence also null. Example: "RVU" has no launcher icon, so its second slot is the
        /// common HDMI icon. An unknown sourceType throws inside GetResourceInfoWithFullPath and
        /// ends with info null. Any other item returns its three edit menu icons as full paths.
        /// </summary>
        public static void GetEditMenuResource(EditMenuItem itemType, string sourceType, out Tuple<string, string, string> info)
        {
            try
            {
                if (itemType == EditMenuItem.None)
                {
                    GetResourceInfoWithFullPath(ComponentType.SourceLauncher, sourceType, out Tuple<string, string, string, string, string> resourceInfo);
                    info = new Tuple<string, string, string>(null, resourceInfo?.Item2 ?? ResourcePath(commonSourceLauncherIcons.Item1), ResourcePath(commonSourceLauncherIcons.Item2));
                }
                else
                {
                    info = new Tuple<string, string, string>(ResourcePath(editMenuResourceTable[itemType.ToString()].Item1), 
                            ResourcePath(editMenuResourceTable[itemType.ToString()].Item2),
                            ResourcePath(editMenuResourceTable[itemType.ToString()].Item3));
                }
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

        /// <summary>
        /// Only the five device types have entries; None or UNKNOWN makes the indexer throw
        /// KeyNotFoundException, which is not caught here.
        /// </summary>
        public static string EditMenuItemTitle(EditMenuItem itemType)
        {
            return ResourceHelper.Text(editMenuResource[itemType.ToString()]);
        }
    }
}
