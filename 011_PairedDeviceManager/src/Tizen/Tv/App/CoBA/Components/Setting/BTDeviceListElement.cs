/*
 * Keeps the Bluetooth settings list in step with the platform's bonded devices, using two
 * collections that share the same items. AllPairedDevicesDict holds a menu item for every bonded
 * device, while the inherited Menu holds only what is shown: the 'None' item plus every device
 * except disconnected HID ones. CheckAndUpdate fetches the current bonded list, drops stale
 * entries from both collections, adds new ones, and moves HID devices out of Menu when they
 * disconnect. Each change to Menu is followed by SortMenu and then Update, which refreshes the
 * parent component and this element's UI data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using PairedDeviceManager;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Represents a Element as part of the Component.
    /// </summary>
    sealed class BTDeviceListElement : Element
    {
        /// <summary>
        /// Kept as a field so SortMenu can take this exact instance out before sorting and put it
        /// back afterwards.
        /// </summary>
        private BTDeviceNoneItem NonePairedObj;
        /// <summary>
        /// Keyed by menu item ID; CheckAndUpdate matches these keys against "BT_" plus each bonded
        /// device's address. Items here stay alive even when they are not in Menu, so AddToList can
        /// show them again later.
        /// </summary>
        public Dictionary <string,BTDeviceMenuItem> AllPairedDevicesDict = new Dictionary<string,BTDeviceMenuItem>();

        /// <summary>
		/// Constructor for this class. 
		/// </summary>
		/// <param name="parent">Reference to the parent Entity.</param>
        public BTDeviceListElement(Entity parent) : base(parent)
        {
            // Menu must exist before anything is added to it, including the 'None' item.
            base.Menu = new List<MenuItem>();
            
            NonePairedObj = new BTDeviceNoneItem(this, true);

            BTDeviceMenuItem menuitem;
            List<PairedDevice> devicelist = new List<PairedDevice>();

            Tizen.Log.Info(Globals.LOG_TAG, "Getting list");
            try
            {
                Tizen.Log.Info(Globals.LOG_TAG, "SKIPPING Getting list");

            } catch (global::System.Exception e)
            {
                Tizen.Log.Info(Globals.LOG_TAG, "ERROR : Get Bonded device crashed!" + e);
            }        

            Tizen.Log.Info(Globals.LOG_TAG, "Got list of size " + devicelist.Count);

            Tizen.Log.Info(Globals.LOG_TAG, "map size : " + AllPairedDevicesDict.Count);

            // List always begin with 'None' object ...
            try
            {
                base.Menu.Add(NonePairedObj);
            }
            catch (global::System.Exception e)
            {
                Tizen.Log.Info(Globals.LOG_TAG, "none failed :" + e);
            }
            if (devicelist.Count <= 0)
            {
                Tizen.Log.Info(Globals.LOG_TAG, "empty");
            }
            else
            {
                // Every device is stored in the dictionary, but only connected HID devices and
                // non-HID devices reach Menu; a disconnected HID device stops at the continue.
                foreach (PairedDevice oldDev in devicelist)
                {   
                    menuitem = new BTDeviceMenuItem(this, oldDev);

                    // Save in our own list first
                    if ( ! AllPairedDevicesDict.ContainsKey(menuitem.ID) )
                    {
                        AllPairedDevicesDict.Add(menuitem.ID, menuitem);
                        Tizen.Log.Info(Globals.LOG_TAG, "Paired HID added [" + menuitem.ID +"], size : " + AllPairedDevicesDict.Count );
                    }
                    else
                    {
                        Tizen.Log.Info(Globals.LOG_TAG, "ERROR : Already preset in map");
                    }
                    if (oldDev.DeviceType.MajorType == MajorType.HID && !oldDev.IsConnected)
                    {
                        //move to dict
                        Tizen.Log.Info(Globals.LOG_TAG, "Paired HID device");
                        continue;
                    }
                    //add to list
                    base.Menu.Add(menuitem);
                }
                //Sort
                SortMenu();
                //Some debug printing
                PrintMenu();
                PrintDictionary();
            }
        }

        /// <summary>
        /// Logs each device's name and connection state.
        /// </summary>
        private void PrintList(List<PairedDevice> devList)
        {
            foreach (PairedDevice dev in devList)
            {
               Tizen.Log.Info(Globals.LOG_TAG, " ==> " + dev.Name + ", state: " + dev.IsConnected);
            }
        }

        private void PrintDictionary()
        {
            Tizen.Log.Info(Globals.LOG_TAG, $"--DICTIONAY-- [{AllPairedDevicesDict.Count}]");
            foreach (KeyValuePair<string, BTDeviceMenuItem> kvp in AllPairedDevicesDict)
            {
                Tizen.Log.Info(Globals.LOG_TAG, $"key {kvp.Key} : {kvp.Value.deviceName} [{kvp.Value.state}]");
            }
            Tizen.Log.Info(Globals.LOG_TAG, "---");
        }

        public void PrintMenu()
        {
            Tizen.Log.Info(Globals.LOG_TAG, $"==MENU items== [{Menu.Count}]");
            foreach (MenuItem item in Menu)
            {
                Tizen.Log.Info(Globals.LOG_TAG, "ID : " + item.ID);
            }
            Tizen.Log.Info(Globals.LOG_TAG, "===");
        }

        /// <summary>
        /// Orders device items with connected ones first and, within each group, audio before
        /// others, then appends the 'None' item at the end. Example: A (connected, non-audio), B
        /// (disconnected, audio) and C (connected, audio) sort to C, A, B, None.
        /// </summary>
        private void SortMenu()
        {
            // With one item or none there is nothing to reorder.
            if (Menu.Count <= 1)
            {
                return;
            }

            Tizen.Log.Info(Globals.LOG_TAG, "Sorting");
            try
            {
                // The 'None' item is not a key in the dictionary, so it must be out of Menu before
                // the comparer looks items up by ID.
                Menu.Remove(NonePairedObj);
                Menu.Sort(delegate (MenuItem a, MenuItem b)
                {
                    // Each compared item is looked up in the dictionary, so every device in Menu
                    // must also be a key there or the lookup throws and is logged below.
                    bool aConnected = AllPairedDevicesDict[a.ID].state == "Connected";
                    bool bConnected = AllPairedDevicesDict[b.ID].state == "Connected";
                    if (aConnected != bConnected)
                    {
                        return aConnected ? -1 : 1;
                    }
                    else
                    {
                        bool aIsAudio = AllPairedDevicesDict[a.ID].deviceType.MajorType == MajorType.AUDIO;
                        bool bIsAudio = AllPairedDevicesDict[b.ID].deviceType.MajorType == MajorType.AUDIO;
                        // Equal items return 0, and List.Sort is not stable, so the relative order
                        // of equally ranked devices may change between sorts.
                        return (aIsAudio == bIsAudio) ? 0 : (aIsAudio ? -1 : 1);
                    }
                });
                Menu.Insert(Menu.Count, NonePairedObj);
            }
            catch (Exception e)
            {
                Tizen.Log.Info(Globals.LOG_TAG, $"Unable to sort : {e}");
            }
        }

        /// <summary>
        /// Brings both collections in line with the platform's current bonded devices, then sorts
        /// and refreshes the UI once at the end.
        /// </summary>
        public void CheckAndUpdate()
        {
            List<PairedDevice> curBondedDevices = new List<PairedDevice>();
            try {
                // If this call fails, the list stays empty, so every stored device is treated as
                // no longer bonded and removed below.
                curBondedDevices = PairedDeviceList.Get();
            } catch (Exception e)
            {
                Log.Info(Globals.LOG_TAG, "PairedDeviceList.Get() failed : " + e);
            }
            PrintMenu();
            PrintDictionary();
            Log.Info(Globals.LOG_TAG, $"Size: bondedList[{curBondedDevices.Count}], Menu[{Menu.Count}], Dict[{AllPairedDevicesDict.Count}] ");
            // Delete exist
            var removed = AllPairedDevicesDict.Keys.Where(key => !curBondedDevices.Any(item => ("BT_"+item.Address) == key));
            // For each dictionary key with no matching bonded address, the item's callbacks are
            // released, then it is dropped from the dictionary and from Menu.
            foreach (string device in removed)
            {
                Log.Info(Globals.LOG_TAG, "Deleted : " + device);

                try {
                    // Callbacks are released before the item is dropped so a removed device stops
                    // receiving events.
                    AllPairedDevicesDict[device].unregister(); // Delete callbacks!
                } catch (Exception e) {
                    Log.Info(Globals.LOG_TAG, "Remove cb" + e);
                }
                try {
                    AllPairedDevicesDict.Remove(device);
                }
                catch (Exception e)
                {
                    Log.Info(Globals.LOG_TAG, "Remove from device exception :" + e);
                }

                //now Remove from menu
                MenuItem menuitem = Menu.Find(item => item.ID == device);
                if (menuitem != null)
                {
                    Menu.Remove(menuitem);
                }
                else
                {
                    Log.Info(Globals.LOG_TAG, "ERROR : Not found in 'Menu'!"+device);
                }
            }

            //// Add new unless hid not connected 
            foreach(PairedDevice currentDevice in curBondedDevices)
            {   
                // A device that is new to the dictionary is stored, shown unless it is a
                // disconnected HID device, and refreshed.
                if (!AllPairedDevicesDict.ContainsKey("BT_"+currentDevice.Address))
                {
                    // Item not present in databse, add new
                    Log.Info(Globals.LOG_TAG, $"New Item Found : {currentDevice.Name} [{currentDevice.Address} ]");
                    BTDeviceMenuItem  menuitem = new BTDeviceMenuItem(this, currentDevice);
                    AllPairedDevicesDict.Add(menuitem.ID, menuitem);
                    if (currentDevice.DeviceType.MajorType == MajorType.HID && !currentDevice.IsConnected)
                    {
                        // move to dict
                        Tizen.Log.Info(Globals.LOG_TAG, "Paired HID device");
                    }
                    else
                    {
                        Menu.Add(menuitem); // add
                    }
                    menuitem.Update();
                }
                else
                {
                    // Update current state to dict 
                    BTDeviceMenuItem  menuitem = AllPairedDevicesDict["BT_"+currentDevice.Address];
                    // State is changed and the item refreshed only when the reported connection
                    // differs from the stored state string, so unchanged devices cause no UI work.
                    if (currentDevice.IsConnected)
                    {
                        // connected device
                        if(menuitem.state != "Connected")
                        {
                            Log.Info(Globals.LOG_TAG, $"updating state for {menuitem.deviceName}[{menuitem.btAddr}] from Disconnected to Connected");
                            menuitem.state = "Connected";
                            menuitem.Update();
                        }
                    }
                    else
                    {
                        // Disconnected device
                        if(menuitem.state != "Disconnected")
                        {
                            Log.Info(Globals.LOG_TAG, $"updating state for {menuitem.deviceName}[{menuitem.btAddr}] from Connected to Disconnected");
                            menuitem.state = "Disconnected";

                            // A HID device that disconnects leaves Menu but stays in the
                            // dictionary. RemoveFromList also sorts and refreshes the element,
                            // before Update runs for the item itself.
                            if (menuitem.deviceType.MajorType == MajorType.HID)
                            {
                                // remove from list, move to dict
                                RemoveFromList(menuitem.ID);
                            }
                            menuitem.Update();
                        }                        
                    }
                }
            }
            Log.Info(Globals.LOG_TAG, $"Size: bondedList[{curBondedDevices.Count}], Menu[{Menu.Count}], Dict[{AllPairedDevicesDict.Count}] ");
            // Resort list
            SortMenu();
            Update();
        }

        /// <summary>
        /// Hides an item by ID without forgetting it, since the dictionary still holds it. An
        /// unknown ID is only logged.
        /// </summary>
        public void RemoveFromList(string elementID)
        {
            Log.Info(Globals.LOG_TAG, "Removing : " + elementID);
            PrintMenu();
            MenuItem menuitem = Menu.Find(item => item.ID == elementID);
            if (menuitem != null)
            {
                Menu.Remove(menuitem);
                SortMenu();
                menuitem.Update();
                Update();
            }
            else
            {
                Log.Info(Globals.LOG_TAG, "ERROR : Not found in 'Menu'!");
            }
        }

        /// <summary>
        /// Shows again an item that is stored in the dictionary but absent from Menu. An ID missing
        /// from the dictionary, or one already in Menu, is only logged.
        /// </summary>
        public void AddToList(string elementID)
        {
            Log.Info(Globals.LOG_TAG, "Adding : " + elementID);
            if (AllPairedDevicesDict.ContainsKey(elementID))
            {
                Log.Info(Globals.LOG_TAG, "Item found");
                MenuItem item = AllPairedDevicesDict[elementID];
                MenuItem menuitem = Menu.Find(item => item.ID == elementID);
                if (menuitem != null)
                {
                    Log.Info(Globals.LOG_TAG, "ERROR : Already in List");
                }
                else
                {
                    // The item is appended and then placed by SortMenu, which also moves 'None'
                    // back to the end.
                    Menu.Add(item);
                    SortMenu();
                    Update();
                    item.Update();
                }
            }
            else
            {
                Log.Info(Globals.LOG_TAG, "ERROR : Device not found in storage!!!");
            }
        } // end        
        
        

        /// <summary>
        /// Updates this Element and the parent Component to refresh the UI.
        /// </summary>
        public override void Update()
        {
            Tizen.Log.Info(Globals.LOG_TAG, "Element update...");
            // The parent must be a CompSettingBTDeviceList; any other parent type makes this cast
            // throw.
            CompSettingBTDeviceList btdevicelist = (CompSettingBTDeviceList)Parent;
            // The parent component is refreshed before this element's UI data is rebuilt from
            // ResourceBTDeviceList.
            btdevicelist.updateElementsComp();
            UIJson = ResourceBTDeviceList.Data();
        }
    }
}
