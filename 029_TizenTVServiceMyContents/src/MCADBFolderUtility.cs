/*
 * Decides, for music browsing on USB storage, whether a folder is one of the backup folders
 * recorded in a JSON user profile read from Vconf, and whether that profile's folder names or
 * passwords have changed since the last check. Both checks first require the regional custom
 * feature flag, Bluetooth support and a USB or USB PVR device. The current USB id is built from
 * MCGlobal's CurrentUSBId plus the last character of CurrentPath. IsADBFolder parses the "First"
 * and "Second" slots and caches their folder names and passwords in the instance fields.
 * IsADBFolderNameChange compares the profile against that cache and then overwrites it, so the
 * result of each call depends on the calls before it.
 */
using System;
using System.Text.Json;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using System.Text;
using Tizen.TV.System;


namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// MusicContents adb folder utility
    /// </summary>
    /// <remarks>
    /// This class is a singleton.
    /// </remarks>
    public class MCADBFolderUtility
    {
        /// <summary>
        /// Created eagerly when the type is first used; every caller of GetInstance shares it and
        /// therefore shares the cached slot values below.
        /// </summary>
        private static MCADBFolderUtility instance = new MCADBFolderUtility();

        /// <summary>
        /// The cached folder name and password of the "First" and "Second" profile slots start as
        /// empty strings; both public check methods write them. An empty password is what makes
        /// IsADBFolder return NoPassword rather than Password.
        /// </summary>
        private string saveFirstFolderName = "";
        private string saveSecondFolderName = "";
        private string saveFirstPassword = "";
        private string saveSecondPassword = "";

        /// <summary>
        /// Private constructor for a singleton
        /// </summary>
        private MCADBFolderUtility()
        {
        }

        /// <summary>
        /// Gets instance of MCADBFolderUtility class
        /// </summary>
        /// <returns> Instance of MCADBFolderUtility class </returns>
        public static MCADBFolderUtility GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Check support bluetooth
        /// </summary>
        /// <returns> true if supports bluetooth, false if not suppor </returns>
        public bool SupportBtCheck()
        {
            bool SupportBtStatus = false;
            // Reads a platform custom boolean feature setting; the method returns that flag
            // unchanged and only logs which way it went.
            if (Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/bluetooth.support"))
            {
                MCLogger.E("Bluetooth supported");
                SupportBtStatus = true;
            }
            else
            {
                MCLogger.E("Bluetooth not supported");
                SupportBtStatus = false;
            }

            return SupportBtStatus;
        }

        /// <summary>
        /// Check Is ADB Region
        /// </summary>
        /// <returns>true if ADB is supported, false if not</returns>
        public bool IsAdbRegion()
        {
            MCLogger.E("");
            bool ret = false;
            // Checked before Bluetooth, so on a device without the regional feature flag
            // SupportBtCheck is never called and nothing about Bluetooth is logged.
            if (!Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/proximity.musictv_adb_ahs.swa"))
            {
                MCLogger.E("LocalSet is not SWE region, not support ADB");
                return ret;
            }      

            ///this confirm is to ensure GPT runtest can pass
            if (!SupportBtCheck())
            {
                MCLogger.E("not support BlueTooth, return null");
                return ret;
            }

            ret = true;
            MCLogger.E("res : " + ret);
            return ret;
        }

        /// <summary>
        /// Check Is ADB folder
        /// </summary>
        /// <param name="folderName"> Folder name </param>
        /// <param name="deviceType"> Device type </param>
        /// <returns> ADBFolderTpye </returns>
        public MCCommonDefine.ADBFolderType IsADBFolder(string folderName, MCCommonDefine.DeviceType deviceType)
        {
            MCLogger.E("folderName : " + folderName);
            // None is the answer for every early exit, for a parse failure, and for a folder that
            // matches no slot.
            MCCommonDefine.ADBFolderType ret = MCCommonDefine.ADBFolderType.None;

            if (!Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/proximity.musictv_adb_ahs.swa"))
            {
                MCLogger.E("LocalSet is not SWE region, return null");
                return ret;
            }

            if (!SupportBtCheck())
            {
                MCLogger.E("not support BlueTooth, return null");
                return ret;
            }

            // Only USB and USB PVR devices can hold the backup folders; any other device type
            // returns None before the profile is read.
            if (deviceType != MCCommonDefine.DeviceType.DEVICE_TYPE_USB && deviceType != MCCommonDefine.DeviceType.DEVICE_TYPE_USB_PVR)
            {
                return ret;
            }

            string saveFirstUsbIdValue = "";
            string saveSecondUsbIdValue = "";

            // The last character of CurrentPath picks the partition suffix. For example, with
            // CurrentUSBId "sda" and a path ending in '1', the id is "sda1"; a path ending in '/'
            // gives "sda0".
            char[] lastCharArr = MCGlobal.GetInstance().CurrentPath.ToCharArray();
            char lastpos = lastCharArr[lastCharArr.Length - 1];
            if (!char.IsDigit(lastpos))
            {
                lastpos = '0';
            }

            MCLogger.E("lastpos: " + lastpos);

            string currentUsbId = MCGlobal.GetInstance().CurrentUSBId + lastpos.ToString();
            MCLogger.E("Current usbId : " + currentUsbId);

            // The stored UsbId values are compared whole against this suffixed id, so a stored
            // "sda" never equals the current "sda1".
            string strValue = Vconf.GetString(MCCommonDefine.DB_USER_PROFILE);

            /** Default status is null, if default not exist won't save USB id and password
            { "Auto Data Backup":null }
            */
            MCLogger.E("db/autodatabackup/userprofile read");

            // Any two-character profile value counts as no profile. Then only the literal folder
            // name "Auto Data Backup" is reported, as Default, and the cached slot fields are left
            // as they were.
            if (strValue.Length == 2)
            {
                if (folderName.Equals("Auto Data Backup"))
                {
                    MCLogger.E("folderName Auto Data Backup is ADBFolder");
                    ret = MCCommonDefine.ADBFolderType.Default;
                }

                MCLogger.E("return when no profile exist!");
                return ret;
            }

            bool isFirstPresent = false;
            bool isSecondPresent = false;
            try
            {
                MCLogger.E("strValue read");

                // Parse or cast errors inside this try, such as a slot that is not a JSON object,
                // fall to the catch and return None.
                var tmp = JsonSerializer.Deserialize<JsonObject>(strValue);
                MCLogger.E("tmp parsed");

                if (tmp == null)
                {
                    MCLogger.E("null object, return");
                    return ret;
                }

                isFirstPresent = tmp.ContainsKey("First");
                isSecondPresent = tmp.ContainsKey("Second");
                MCLogger.E("isFirstPresent : " + isFirstPresent);

                // A profile without either slot is treated like the empty one. Only "Auto Data
                // Backup" is Default, and the cache is not touched.
                if (!isFirstPresent && !isSecondPresent)
                {
                    /** Default USB will only save folder
                    {
                        "Auto Data Backup": {
                            "First" : {
                                "FolderName" : "Test1"
                            }
                        }
                    }*/
                    if (folderName.Equals("Auto Data Backup"))
                    {
                        MCLogger.E("folderName Auto Data Backup is ADBFolder");
                        ret = MCCommonDefine.ADBFolderType.Default;
                    }
                    return ret;
                }

                if (isFirstPresent)
                {
                    /** Get 1st folder info
                    {
                        "Auto Data Backup": {
                            "First" : {
                                "FolderName" : "Test1",
                                "UsbId" : "sda",
                                "Password" : "1234"
                            }
                        }
                    }*/
                    var jlist = (JsonObject)tmp["First"];

                    // A slot whose value is JSON null gives a null jlist, so each of its three
                    // values falls back to an empty string. A missing key does the same for that
                    // value alone.
                    if (jlist != null && jlist.ContainsKey("FolderName"))
                    {
                        saveFirstFolderName = tmp["First"]["FolderName"].ToString();
                        MCLogger.E("first folderName exist : " + saveFirstFolderName);
                    }
                    else
                    {
                        saveFirstFolderName = "";
                    }

                    if (jlist != null && jlist.ContainsKey("Password"))
                    {
                        saveFirstPassword = tmp["First"]["Password"].ToString();
                        MCLogger.E("first password exist");
                    }
                    else
                    {
                        saveFirstPassword = "";
                    }

                    if (jlist != null && jlist.ContainsKey("UsbId"))
                    {
                        saveFirstUsbIdValue = tmp["First"]["UsbId"].ToString();
                        MCLogger.E("first USB id: " + saveFirstUsbIdValue);
                    }
                    else
                    {
                        saveFirstUsbIdValue = "";
                    }
                }
                else
                {
                    // An absent slot clears its cached name and password. IsADBFolderNameChange
                    // then compares against empty strings for that slot.
                    saveFirstFolderName = "";
                    saveFirstPassword = "";
                    saveFirstUsbIdValue = "";
                }

                if (isSecondPresent)
                {
                    var jlist = (JsonObject)tmp["Second"];
                    if (jlist != null && jlist.ContainsKey("FolderName"))
                    {
                        saveSecondFolderName = tmp["Second"]["FolderName"].ToString();
                        MCLogger.E("second folder name exist: " + saveSecondFolderName);
                    }
                    else
                    {
                        saveSecondFolderName = "";
                    }

                    if (jlist != null && jlist.ContainsKey("Password"))
                    {
                        saveSecondPassword = tmp["Second"]["Password"].ToString();
                        MCLogger.E("second paswd exist");
                    }
                    else
                    {
                        saveSecondPassword = "";
                    }

                    if(jlist != null && jlist.ContainsKey("UsbId"))
                    {
                        saveSecondUsbIdValue = tmp["Second"]["UsbId"].ToString();
                        MCLogger.E("second usb id: " + saveSecondUsbIdValue);
                    }
                    else
                    {
                        saveSecondUsbIdValue = "";
                    }
                }
                else
                {
                    saveSecondFolderName = "";
                    saveSecondPassword = "";
                    saveSecondUsbIdValue = "";
                    MCLogger.E("second Value not exist");
                }

                MCLogger.E("currentUSBId: " + currentUsbId + ", firstUSBId: " + saveFirstUsbIdValue);

                // A match needs both the same USB id and the same folder name. Because an absent
                // UsbId is stored as "" and the current id always has a suffix character, a slot
                // without UsbId never matches.
                if (currentUsbId.Equals(saveFirstUsbIdValue))
                {
                    if (folderName.Equals(saveFirstFolderName))
                    {
                        MCLogger.E("FolderName1 is ADBFolder");
                        if (saveFirstPassword == "")
                        {
                            ret = MCCommonDefine.ADBFolderType.NoPassword;
                        }
                        else
                        {
                            ret = MCCommonDefine.ADBFolderType.Password;
                        }
                    }
                }
                // Checked after the first slot without an else, so if both slots match, the second
                // slot's password state decides the result.
                if (currentUsbId.Equals(saveSecondUsbIdValue))
                {
                    if (folderName.Equals(saveSecondFolderName))
                    {
                        MCLogger.E("strFolderName2 is ADBFolder");
                        if (saveSecondPassword == "")
                        {
                            ret = MCCommonDefine.ADBFolderType.NoPassword;
                        }
                        else
                        {
                            ret = MCCommonDefine.ADBFolderType.Password;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception returns None. Slot fields already written before the failure keep
                // their new values.
                MCLogger.E("check ADB folder error: " + e.Message);
                return ret;
            }
            MCLogger.E("check adb ret: " + ret);
            return ret;
        }

        /// <summary>
        /// Check ADB folder name change
        /// </summary>
        /// <returns> true if name change, false if not </returns>
        public bool IsADBFolderNameChange(MCCommonDefine.DeviceType deviceType)
        {
            MCLogger.E("");
            // Starts false and is only ever set to true below, so any single trigger is enough to
            // report a change.
            bool ret = false;

            if (!Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/proximity.musictv_adb_ahs.swa"))
            {
                MCLogger.E("LocalSet is not SWE region");
                return ret;
            }

            // Unlike IsADBFolder, the device type is checked before Bluetooth support. A non-USB
            // device therefore returns false without querying the Bluetooth setting.
            if (deviceType != MCCommonDefine.DeviceType.DEVICE_TYPE_USB && deviceType != MCCommonDefine.DeviceType.DEVICE_TYPE_USB_PVR)
            {
                MCLogger.E("Current device is not USB, return");
                return ret;
            }

            if (!SupportBtCheck())
            {
                MCLogger.E("Utility not support BlueTooth");
                return ret;
            }

            string firstUSBId = "";
            string secondUSBId = "";

            // An empty or null CurrentPath returns false at once, and the cache is not updated.
            if (string.IsNullOrEmpty(MCGlobal.GetInstance().CurrentPath))
            {
                return ret;
            }
            else
            {
                // Builds the current USB id the same way as IsADBFolder, for example "sda" with a
                // path ending in '2' gives "sda2".
                char[] lastCharArr = MCGlobal.GetInstance().CurrentPath.ToCharArray();
                char lastpos = lastCharArr[lastCharArr.Length - 1];
                if (!char.IsDigit(lastpos))
                {
                    lastpos = '0';
                }
                string currentUSBId = MCGlobal.GetInstance().CurrentUSBId + lastpos.ToString();

                MCLogger.E("Current  usbId " + currentUSBId);

                string strValue = Vconf.GetString(MCCommonDefine.DB_USER_PROFILE);
                string folderName1 = "", folderName2 = "", password1 = "", password2 = "";

                MCLogger.E("db/autodatabackup/userprofile read");

                // A two-character profile value always reports a change, because ret can only be
                // set to true from here on. The cache is still refreshed below from whatever the
                // value parses to.
                if (strValue.Length == 2)
                {
                    ret = true;
                }

                MCLogger.E("saveFirstFolderName " + saveFirstFolderName);
                MCLogger.E("saveSecondFolderName " + saveSecondFolderName);
                MCLogger.E("saveFirstPassword is empty: " + string.IsNullOrEmpty(saveFirstPassword));
                MCLogger.E("saveSecondPassword is empty: " + string.IsNullOrEmpty(saveSecondPassword));

                //get Vconf Value
                JsonObject tmp = null;

                try
                {
                    // A parse failure leaves tmp null, so both slots read as empty strings. Any
                    // slot that had cached values then differs from the cache.
                    tmp = JsonSerializer.Deserialize<JsonObject>(strValue);
                }
                catch (Exception e)
                {
                    tmp = null;
                    MCLogger.E("get tmp Value error: " + e.Message);
                }

                try
                {
                    if (tmp != null)
                    {
                        // All three keys are read together. A missing slot or key raises an
                        // exception when ToString is called on null, and the catch blanks the
                        // whole slot. This is stricter than IsADBFolder, which reads each key
                        // separately.
                        folderName1 = tmp["First"]["FolderName"].ToString();
                        password1 = tmp["First"]["Password"].ToString();
                        firstUSBId = tmp["First"]["UsbId"].ToString();
                    }
                }
                catch (Exception e)
                {
                    folderName1 = "";
                    password1 = "";
                    firstUSBId = "";
                    MCLogger.E("get first Value error: " + e.Message);
                }

                try
                {
                    if (tmp != null)
                    {
                        // The second slot is read in its own try, so a broken first slot does not
                        // hide a valid second slot.
                        folderName2 = tmp["Second"]["FolderName"].ToString();
                        password2 = tmp["Second"]["Password"].ToString();
                        secondUSBId = tmp["Second"]["UsbId"].ToString();
                    }
                }
                catch (Exception e)
                {
                    folderName2 = "";
                    password2 = "";
                    secondUSBId = "";
                    MCLogger.E("get second Value error: " + e.Message);
                }

                //compare First location ADB folder change or not
                if (!saveFirstFolderName.Equals(folderName1) || !saveFirstPassword.Equals(password1))
                {
                    // A name or password change counts only for the USB device the slot belongs
                    // to. For example, cached "Test1" against profile "Test2" with slot UsbId
                    // "sda1" reports a change only while the current id is "sda1".
                    if (currentUSBId.Equals(firstUSBId))
                    {
                        ret = true;
                    }
                }

                //compare Second location ADB folder change or not
                if (!saveSecondFolderName.Equals(folderName2) || !saveSecondPassword.Equals(password2))
                {
                    // The same rule as the first slot: the change counts only when this slot's
                    // UsbId equals the current id.
                    if (currentUSBId.Equals(secondUSBId))
                    {
                        ret = true;
                    }
                }

                // The cache is overwritten whether or not a change was reported. Only names and
                // passwords are cached, not USB ids. A second call with an unchanged profile
                // therefore returns false, unless the profile value is two characters long.
                saveFirstFolderName = folderName1;
                saveSecondFolderName = folderName2;
                saveFirstPassword = password1;
                saveSecondPassword = password2;

                return ret;
            }
        }
    }
}
