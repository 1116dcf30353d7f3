/*
 * Shows a toast for a menu item bound to a hotkey and changes the item's value each time that
 * hotkey is pressed again. Show collects the item's visible, enabled values, builds "name:value"
 * text, registers for the content-update command and grabs the hotkey; Hide undoes these steps and
 * may hide the window. OnCommand moves to the next value with wraparound, or for spinner items
 * passes the hotkey name as the value, then refreshes the text and restarts auto-hide. With no
 * usable values and no spinner, the toast shows a not-available message and commands are ignored.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.App.Menu
{
    internal class HotKeyMessageBoxPopup : SettingToastPopupBase, IHandleService
    {
        private string hotKey = string.Empty;
        private string displayName = string.Empty;
        private string menuID;
        /// <summary>
        /// Set when the data provider returns no value list for the item; the hotkey name is then
        /// written as the value on each press.
        /// </summary>
        private bool bSpinnerCase = false;
        private bool isInitMessageText = false;

        private List<string> itemValueList = new List<string>();

        private string messageText;
        /// <summary>
        /// Position of the current value within itemValueList, counted over kept entries only.
        /// </summary>
        private int currentValueIndex;
        private object updateCommand;

        public override void Show()
        {
            menuID = (attributes as HotKeyPopupAttributes)?.menuID;
            InitItemValueList();
            Singleton<DataProvider>.GetInstance().GetItemHotKey(menuID, ref hotKey);
            FSLogger.InfoC("Show HotKeyMessageBoxPopup, hotkey: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, hotKey);
            UpdateMessageText();
            base.Show();
            UpdateText(messageText);
            ResetTimeout(attributes.autoHideTime);
            // The returned handle is stored so Hide can unregister exactly this registration.
            updateCommand = Singleton<ServiceManager>.GetInstance().RegisterCommand(CommonCommand.HotKeyMessageBoxContentUpdate, null, this);

            CurrentState.GrabSingleKey(hotKey);
        }

        public override void Hide()
        {
            FSLogger.InfoC("Hide HotKeyMessageBoxPopup, hotkey: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, hotKey);
            CurrentState.UnGrabSingleKey(hotKey);
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(updateCommand);
            updateCommand = null;
            base.Hide();

            // The window is hidden only if it wasn't really visible before the hotkey toast
            // appeared.
            if (!CurrentState.IsWindowRealVisibleBeforeHideHotKeyToast)
            {
                CurrentState.SetWindowVisible(false, true);
            }
        }

        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            if (command == CommonCommand.HotKeyMessageBoxContentUpdate)
            {
                // With no values and no spinner there is nothing to change, so the command is
                // ignored.
                if(itemValueList.Count == 0 && !bSpinnerCase)
                {
                    FSLogger.InfoC("Error");
                    return;
                }
                if (values.ContainsKey("keyName"))
                {
                    string key = values["keyName"];
                    if (key != null && key == hotKey)
                    {
                        if (bSpinnerCase)
                        {
                            // spinner button case
                            Singleton<DataProvider>.GetInstance().SetItemValue(menuID, hotKey, false);
                        }
                        else
                        {
                            // Wraps to the first value after the last one; for example, with 3
                            // values, index 2 becomes 0.
                            currentValueIndex = (currentValueIndex + 1) >= itemValueList.Count ? 0 : (currentValueIndex + 1);
                            Singleton<DataProvider>.GetInstance().SetItemValue(menuID, itemValueList[currentValueIndex], false);
                        }

                        UpdateMessageText();
                        popup.MessageText = messageText;

                        ResetTimeout(attributes.autoHideTime);
                    }
                }
            }
        }

        private void InitItemValueList()
        {
            // Stays empty if the item's path is invisible or disabled, which produces the
            // not-available message.
            itemValueList.Clear();

            if (!Singleton<DataProvider>.GetInstance().GetItemPathVisible(menuID))
            {
                FSLogger.InfoC(" [menuID: %s1] path is invisible", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, menuID);
                return;
            }

            if (!Singleton<DataProvider>.GetInstance().GetItemPathEnable(menuID))
            {
                FSLogger.InfoC(" [menuID: %s1] path is disabled", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, menuID);
                return;
            }

            string selectedItemTitle = "";
            string selectedItemValue = "";
            Singleton<DataProvider>.GetInstance().GetItemValue(menuID, ref selectedItemTitle, ref selectedItemValue);

            int nIndex = 0;

            List<string> itemProviderValueNameList = Singleton<DataProvider>.GetInstance().GetItemDataList(menuID);

            // A null list marks a spinner item rather than an empty list.
            if (itemProviderValueNameList == null)
            {
                FSLogger.InfoC("spiner case");
                bSpinnerCase = true;
            }
            else
            {

                foreach (var sSubItemValueTitle in itemProviderValueNameList)
                {
                    if (!Singleton<DataProvider>.GetInstance().GetSubListItemVisible(menuID, sSubItemValueTitle))
                    {
                        FSLogger.InfoC("Invisible");
                        continue;
                    }

                    if (!Singleton<DataProvider>.GetInstance().GetSubListItemEnable(menuID, sSubItemValueTitle))
                    {
                        FSLogger.InfoC("Disable");
                        continue;
                    }

                    FSLogger.InfoC("Add Index[%d1], [%s1]", nIndex, 9999999L, 9999999L, 9999999L, 9999999L, sSubItemValueTitle);

                    // The index counts only kept items, so it matches list positions. For example,
                    // with A hidden, B and C kept, and C selected, the list is [B, C] and the
                    // index is 1.
                    if (sSubItemValueTitle == selectedItemValue)
                    {
                        FSLogger.InfoC("Find selected value :s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, sSubItemValueTitle);
                        currentValueIndex = nIndex;
                    }
                    itemValueList.Add(sSubItemValueTitle);
                    FSLogger.InfoC("m_vItemValueSet [%d1] = %s1, %s2", nIndex, 9999999L, 9999999L, 9999999L, 9999999L, itemValueList[nIndex], sSubItemValueTitle);
                    nIndex++;
                }
            }
        }

        private void UpdateMessageText()
        {
            // The first call also fetches the display name; later calls only re-read the current
            // value.
            if (!isInitMessageText)
            {
                isInitMessageText = true;
                InitTextContent();
            }
            else
            {
                UpdateTextContent();
            }
        }

        private void InitTextContent()
        {
            Singleton<DataProvider>.GetInstance().GetItemDisplayName(menuID, ref displayName);
            // The same not-available string is used for both the display text and the TTS text.
            if (itemValueList.Count == 0 && !bSpinnerCase)
            {
                messageText = Singleton<DataProvider>.GetInstance().GetTranslationStr("TV_SID_THIS_FUNCTION_ISNT_AVAILABLE");
                ttsText = Singleton<DataProvider>.GetInstance().GetTranslationStr("TV_SID_THIS_FUNCTION_ISNT_AVAILABLE");
            }
            else
            {
                UpdateTextContent();
            }
        }
        private void UpdateTextContent()
        {
            string selectedItemTitle = "";
            string selectedItemValue = "";
            Singleton<DataProvider>.GetInstance().GetItemValue(menuID, ref selectedItemTitle, ref selectedItemValue);
            // The text is the display name, a colon and the selected item title, for example
            // "Name:Value".
            messageText = displayName + ":" + selectedItemTitle;
            ttsText = displayName + ":" + selectedItemTitle;
        }
    }
}
