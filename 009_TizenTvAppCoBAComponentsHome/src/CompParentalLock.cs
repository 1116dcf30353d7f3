/*
 * Offers a parental lock option item. On each Run, it asks the Settings service whether the
 * "security" menu item is visible and uses the answer as the component's visibility. When the item
 * is visible, it also records the first visible sub-item ID. Selecting the option launches the
 * menu app with that sub-item ID, or with "security" if no sub-item was ever found.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompParentalLock : Component
    {
        public static readonly string CLASS_ID = "s/option.parentalLock";
        private const string MENU_ID_PARENTAL_LOCK = "security";
        /// <summary>
        /// Starts as "security". It is replaced only when a visible sub-item is found and is never
        /// reset, so a previously found ID stays in use if a later lookup finds nothing.
        /// </summary>
        private string subItemMenuID = MENU_ID_PARENTAL_LOCK;
        
        public CompParentalLock(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new BPI.Element[] { new ParentalLockElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompParentalLock(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            // Visibility is computed before base.Run, so the base run sees the updated value.
            Visible = CheckParentalLockIsVisible();
            FSLogger.InfoC("Visible: %s1, Menu ID: %s2", Visible ? "T" : "F", subItemMenuID);
            base.Run(syncCount);
        }

        public override void OnSelected(BPI.Element element)
        {
            base.OnSelected(element);
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("menuitem", subItemMenuID);
            // The menu item ID passed is whatever the last visibility check left in subItemMenuID.
            AppLauncher.LaunchApp("org.tizen.menu", dic);
        }

        private bool CheckParentalLockIsVisible()
        {
            bool ret = false;
            try
            {
                // If Settings is not ready, the item is hidden and subItemMenuID is left
                // unchanged.
                if(!Settings.FlagServiceReady())
                {
                    FSLogger.ErrorC("Settings is not ready...!");
                    return false;
                }
                // The Settings call runs inside a CheckDeadlock scope labeled with the call name.
                using (new CheckDeadlock("GetItemPathEnable:" + MENU_ID_PARENTAL_LOCK))
                {
                    Settings.GetItemVisible(MENU_ID_PARENTAL_LOCK, out ret);
                    FSLogger.ErrorC("[%s1] GetItemVisible: %s2", MENU_ID_PARENTAL_LOCK, ret ? "T" : "F");
                }
                // The sub-item lookup happens only when the parent item is visible.
                if (ret)
                {
                    // A using declaration keeps this CheckDeadlock scope open until the end of the
                    // if block.
                    using var __ = new CheckDeadlock("GetFirstVisibleSubItemByParentId:" + MENU_ID_PARENTAL_LOCK);
                    bool subItemFound = Settings.GetFirstVisibleSubItemByParentId(MENU_ID_PARENTAL_LOCK, out string id);
                    FSLogger.ErrorC("[%s1] GetFirstVisibleSubItemByParentId: %s2 (%s3)", MENU_ID_PARENTAL_LOCK, id, subItemFound ? "T" : "F");
                    if (subItemFound)
                    {
                        subItemMenuID = id;
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown. ret keeps whatever value it had, so a
                // failure after GetItemVisible set it to true still returns true.
                FSLogger.Error(e);
            }
            return ret;
        }
    };

    public class ParentalLockElement : BPI.Element
    {
        public ParentalLockElement(BPI.Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            // UI JSON comes entirely from ResourceOption.
            UIJson = ResourceOption.ParentalLockUIJson();
        }
    }
}
