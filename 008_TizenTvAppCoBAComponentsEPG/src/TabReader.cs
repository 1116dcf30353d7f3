/*
 * Tracks the names of the current and previous EPG tabs. A tab list from a configuration string is
 * split into a flat array, and the current tab key from vconf is looked up in it, taking the
 * element right after the key as the name. Each is reloaded when its source reports a change, and
 * the finalizer removes both listeners.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.EPG
{
    internal class TabReader : IConfigStrListener
    {
        private string VCONF_CURRENT_TAB = "memory/eden/current_tab";
        private static TabReader instance;
        internal static TabReader Instance
        {
            get
            {
                return instance ?? (instance = new TabReader());
            }
        }

        private string[] TabArray { get; set; } = new string[0];
        public string CurrentTab { get; set; }
        public string PreviousTab { get; set; }

        private TabReader()
        {
            GetTabArray();
            GetTabName();
            
            Vconf.NotifyKeyChanged(VCONF_CURRENT_TAB, OnVconfCallback, IntPtr.Zero);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.CUSTOM_EPG_TAB_LIST, this);
        }

        ~TabReader()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.CUSTOM_EPG_TAB_LIST, this);
            Vconf.IgnoreKeyChanged(VCONF_CURRENT_TAB, OnVconfCallback);
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            if (key == FSConfigAdapter.StrKey.CUSTOM_EPG_TAB_LIST)
            {
                GetTabArray();
            }
        }

        private void OnVconfCallback(IntPtr node, IntPtr userData)
        {
            GetTabName();
        }

        private void GetTabArray()
        {
            if (FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CUSTOM_EPG_TAB_LIST, out string tabList))
            {
                var delimiters = new char[] { '\"', ':', ',', '{', '}' };
                // For example {"k1":"A","k2":"B"} splits into [k1, A, k2, B], because quotes,
                // colons, commas and braces all act as separators and empty pieces are dropped.
                TabArray = tabList.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        private void GetTabName()
        {
            string value = Vconf.GetString(VCONF_CURRENT_TAB);
            int index = Array.IndexOf(TabArray, value);
            // With that array and value k2, index 2 sets CurrentTab to B; an unknown value gives
            // index -1, so CurrentTab becomes the first element, k1.
            if (index + 1 < TabArray.Length)
            {
                // On the first change with no previous tab yet, the element before the key is used
                // (A for k2); after that the old CurrentTab becomes PreviousTab.
                if (String.IsNullOrEmpty(PreviousTab) && index > 0)
                {
                    PreviousTab = TabArray[index - 1];
                }
                else
                {
                    PreviousTab = CurrentTab;
                }
                CurrentTab = TabArray[index + 1];
            }

            FSLogger.Info(Const.LOG_TAG + $"PreviousTab={PreviousTab} CurrentTab={CurrentTab}");
        }
    }
}
