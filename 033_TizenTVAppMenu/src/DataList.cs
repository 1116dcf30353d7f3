using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Connectivity.ExternalSpeaker;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// 所有页面元素集合例表。静态 + 动态
    /// </summary>
    internal class DataList : Singleton<DataList>
    {
        public DataList()
        {
        }

        /// <summary>
        /// Returns the page for MenuID, or null when traverseTag is set and the page is an option
        /// list. With syncEnable, the enable flags of visible items are re-read and the page is
        /// written to the cache afterwards. In that case CreatePageData skips its own cache write,
        /// because it passes syncDB as !syncEnable.
        /// </summary>
        public PageData GetPageData(string MenuID, bool syncEnable = false, bool traverseTag = false, bool initData = false)
        {
            FSLogger.InfoC("GetPageData [%s1] Start!", MenuID);
            // The disabled-item list and the speaker data are refreshed at most once each time the
            // flag is raised. Clearing the flag here makes later calls skip the refresh until some
            // other code sets it again.
            if (CurrentState.NeedUpdateDisableList)
            {
                Singleton<DataProvider>.GetInstance().UpdateDisabledItemList();
                Singleton<DataProvider>.GetInstance().FreshSpeakerData();
                CurrentState.NeedUpdateDisableList = false;
            }

            PageData pageData = CreatePageData(MenuID, syncEnable, traverseTag, initData);
            // The null check is needed because CreatePageData returns null for option-list pages
            // when traversing, and there is then nothing to sync.
            if (syncEnable && pageData != null)
            {
                pageData = SyncPageDataEnable(pageData, MenuID);
            }
            FSLogger.InfoC("GetPageData [%s1] End!", MenuID);
            return pageData;
        }

        /// <summary>
        /// Builds a single section with one item per option value from GetItemDataList. Every item
        /// shares the parent's MenuID and carries its option in strItemValue. The option equal to
        /// the current list value is marked selected, and hidden options are removed at the end.
        /// The soundoutput page is routed to the speaker list instead.
        /// </summary>
        public List<SectionData> CreateSublistSection(string MenuID)
        {
            FSLogger.InfoC("CreateSublistSection [%s1] Start!", MenuID);

            if (MenuID == "soundoutput")
            {
                return CreateSpeakerListSection();
            }

            List<SectionData> SectionDataList = new List<SectionData>();

            SectionData sectionData = new SectionData();
            List<MenuItemData> MenuItemDataList = new List<MenuItemData>();

            List<string> optionList = Singleton<DataProvider>.GetInstance().GetItemDataList(MenuID);

            //获取数值
            string strListValue = "";
            string strValue = "";
            // GetItemValue fills both the display value and the list value. Only the list value
            // (strListValue) is compared with the option values to find the selected one.
            Singleton<DataProvider>.GetInstance().GetItemValue(MenuID, ref strValue, ref strListValue);
            FSLogger.InfoC("strValue: %s1", strListValue);

            int index = 0;

            string strHelpStyle = "";
            Singleton<DataProvider>.GetInstance().GetItemHelpStyle(MenuID, ref strHelpStyle);
            FSLogger.InfoC("strValue: %s1", strHelpStyle);

            List<HELP_CUSTOM_DATA> HelpDataList = new List<HELP_CUSTOM_DATA>();

            // Per-option custom help is used only when the help list has exactly one entry per
            // option. For example, 3 options and 3 help entries give option i entry i, while 3
            // options and 1 entry give every option entry 0.
            bool needUpdateHelp = true;

            if("custom-style" == strHelpStyle)
            {
                HelpDataList = Singleton<DataProvider>.GetInstance().GetItemHelpCustomListData(MenuID);
                FSLogger.InfoC("HelpDatList.Count: %d1,optionList.Count:%d2", HelpDataList?.Count ?? 0, optionList.Count);
                if (HelpDataList != null && HelpDataList.Count == optionList.Count)
                {
                    needUpdateHelp = false;
                }
            }

            var strUiStyle = "";
            Singleton<DataProvider>.GetInstance().GetItemSettingsUIStyle(MenuID, ref strUiStyle);
            FSLogger.InfoC("strUiStyle " + strUiStyle);

            foreach (string optionValue in optionList)
            {
                MenuItemData menuItemData = new MenuItemData();
                menuItemData.strMenuID = MenuID;
                MenuItemUIData UId = CreateSubListUIData(MenuID, optionValue);
                UId.strUIStyle = "option";
                // For offtimer1-weekcheckbox, bSelect was already set in UpdateSubListUIData from
                // the per-option visibility query. It is left untouched so that several options
                // can be selected at once, instead of matching a single current value.
                if ("offtimer1-weekcheckbox" != MenuID)
                {
                    UId.bSelect = false;
                    if (strListValue == optionValue)
                    {
                        UId.bSelect = true;
                        FSLogger.InfoC("option [%s1] bSelect is true", optionValue);
                    }
                }

                menuItemData.UIData = UId;

                if ("custom-style" == strHelpStyle)
                {
                    if (HelpDataList != null && HelpDataList.Count > 0)
                    {
                        if (needUpdateHelp)
                        {
                            menuItemData.helpData = CreateHelpData(HelpDataList[0]);
                        }
                        else
                        {
                            // index counts every option, including hidden ones, so it matches the
                            // option's position in optionList. Because the two counts were checked
                            // to be equal, HelpDataList[index] stays in range.
                            menuItemData.helpData = CreateHelpData(HelpDataList[index]);
                        }
                    }
                }

                if (strUiStyle == "popup.icon.optionlist")
                {
                    string strListItemIconNormal = "";
                    string strListItemIconFocused = "";
                    string strListItemIconSelected = "";
                    string strListItemIconDimmed = "";
                    Singleton<DataProvider>.GetInstance().FindListItemIconNormalByValue(MenuID, optionValue, ref strListItemIconNormal);
                    Singleton<DataProvider>.GetInstance().FindListItemIconFocusedByValue(MenuID, optionValue, ref strListItemIconFocused);
                    Singleton<DataProvider>.GetInstance().FindListItemIconSelectedByValue(MenuID, optionValue, ref strListItemIconSelected);
                    Singleton<DataProvider>.GetInstance().FindListItemIconDimmedByValue(MenuID, optionValue, ref strListItemIconDimmed);

                    FSLogger.InfoC("before strListItemIconNormal : " + strListItemIconNormal);

                    // Icon paths that are empty, or that already contain the absolute
                    // theme-resource directory, are used as they are. Any other path is treated as
                    // relative and prefixed with CommonUIData.RES_PATH.
                    if (strListItemIconNormal == "" || strListItemIconNormal.Contains("/usr/apps/com.quavilor.tv.theme-resource/shared/res/"))
                    {
                        menuItemData.UIData.strListItemIconNormal = strListItemIconNormal;
                        menuItemData.UIData.strListItemIconFocused = strListItemIconFocused;
                        menuItemData.UIData.strListItemIconSelected = strListItemIconSelected;
                        menuItemData.UIData.strListItemIconDimmed = strListItemIconSelected;
                    }
                    else
                    {
                        menuItemData.UIData.strListItemIconNormal = CommonUIData.RES_PATH + strListItemIconNormal;
                        menuItemData.UIData.strListItemIconFocused = CommonUIData.RES_PATH + strListItemIconFocused;
                        menuItemData.UIData.strListItemIconSelected = CommonUIData.RES_PATH + strListItemIconSelected;
                        menuItemData.UIData.strListItemIconDimmed = CommonUIData.RES_PATH + strListItemIconDimmed;
                    }
                    FSLogger.InfoC("real strListItemIconNormal : " + menuItemData.UIData.strListItemIconNormal);
                }

                // The order index is assigned before hidden items are removed, so the remaining
                // items can have gaps. For example, options 0, 1 and 2 with option 1 hidden leave
                // indices 0 and 2.
                menuItemData.nOrderIndex = index;
                FSLogger.InfoC("index: %d1", index);
                index++;
                MenuItemDataList.Add(menuItemData);
            }
            //去除不显示的
			MenuItemDataList.RemoveAll(o => !o.UIData.bVisible);
            // Items whose bVisible is false were dropped just above, so the section holds only
            // visible options.
            sectionData.MenuItemDataList = MenuItemDataList;
            SectionDataList.Add(sectionData);

            FSLogger.InfoC("CreateSublistSection [%s1] End!", MenuID);

            return SectionDataList;
        }

        /// <summary>
        /// Removes, in place and section by section, every item that IfItemNeedInsertIntoDB
        /// rejects. The number removed from each section is logged.
        /// </summary>
        private void RemoveItemsNoNeedInDB(ref PageData pageData)
        {
            foreach (var section in pageData.SectionDataList)
            {
                int removed = section.MenuItemDataList.RemoveAll(item => !IfItemNeedInsertIntoDB(item));
                FSLogger.Info($"remove {removed} items");
            }
        }

        /// <summary>
        /// Compares the child IDs cached under this page with the IDs in the freshly built page.
        /// Every cached ID that no longer appears is deleted from the cache. For example, cached
        /// children a, b and c against page items a and c leave b, which is then deleted. Nothing
        /// happens when the cache has no children for this page.
        /// </summary>
        private void DeleteWrongChildItems(PageData pageData)
        {
            List<string> oldSubItems = Singleton.Resolve<DataDBCache>().GetChildIDList(pageData.strMenuID);
            if(oldSubItems == null || oldSubItems.Count <= 0)
            {
                return;
            }

            foreach (var section in pageData.SectionDataList)
            {
                if(section != null)
                {
                    foreach (var item in section.MenuItemDataList)
                    {
                        if(item != null && oldSubItems.Contains(item.strMenuID))
                        {
                            oldSubItems.Remove(item.strMenuID);
                        }
                    }
                }
            }

            FSLogger.Info($"Wrong child id count {oldSubItems.Count}");

            if(oldSubItems.Count > 0)
            {
                Singleton.Resolve<DataDBCache>().DeleteItemsWithMenuID(oldSubItems);
                FSLogger.Error("Delete Wrong child id: " + string.Join(",", oldSubItems));
            }
        }

        /// <summary>
        /// An item is kept only when it has a non-empty menu ID and non-null UI data.
        /// HandlePageData relies on this filter, because its loop reads item.UIData without a null
        /// check.
        /// </summary>
        private bool IfItemNeedInsertIntoDB(MenuItemData item)
        {
            if (string.IsNullOrEmpty(item.strMenuID))
            {
                return false;
            }

            if (item.UIData == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the page's items to the cache and, depending on the flags, walks into the child
        /// pages. It returns without doing anything for a null page or a page whose section list is
        /// null, which happens when CreateSubMenuitemSection failed.
        /// </summary>
        private void HandlePageData(PageData pageData, bool traverseTag = false, bool syncDB = true, bool initData = false)
        {
            FSLogger.InfoC("PageData  Name : %s1  ParentID: %s2  Depth : %d1", pageData?.depth ?? 0, pageData?.strTitle, pageData?.strParentMenuID);
            if (pageData == null || pageData.SectionDataList == null)
            {
                return;
            }
            // The filtering runs before any other step, so the logging and conversion below never
            // see a missing ID or null UI data.
            RemoveItemsNoNeedInDB(ref pageData);

            // Termination is checked here before the cache is touched, and again for each item, so
            // a long traversal stops partway through a page.
            if (CurrentState.CurrentMode == AppStatus.ContextManager_Terminate)
            {
                FSLogger.Error("ContextManager_Terminate");
                return;
            }

            // Stale children are deleted only when this pass writes to the cache.
            if (syncDB)
            {
                DeleteWrongChildItems(pageData);
            }

            // This counter runs across all sections and is pre-incremented, so it is passed as 1
            // for the first item, 2 for the second, and keeps counting into later sections. The
            // argument before it is the page depth plus one, which is the level of the children.
            int depth = 0;
            foreach (SectionData sectionData in pageData.SectionDataList)
            {
                //最多有两层
                //将menu item 数据都存到DB中
                foreach (MenuItemData item in sectionData.MenuItemDataList)
                {
                    FSLogger.Info($"MenuItem Name: {item.UIData.strDisplayName}  MenuID: {item.strMenuID}  Visible: {item.UIData.bVisible} DynamicVisible: {item.UIData.bDynamicVisible}");
                    if (CurrentState.CurrentMode == AppStatus.ContextManager_Terminate)
                    {
                        FSLogger.Error("ContextManager_Terminate");
                        return;
                    }
                    var menuDataNode = TransClass.TransMenuItemDataToMenuDataNode(item, pageData.strMenuID, pageData.depth + 1, ++depth);
                    // During initial loading, each node is added with AddInitData, and the child's
                    // page is then built right away with traverseTag and initData set. This loads
                    // the whole subtree depth first within this call. The recursion stops at pages
                    // with no sub-items, and at option lists, which return null before reaching
                    // HandlePageData.
                    if (initData)
                    {
                        Singleton.Resolve<DataDBCache>().AddInitData(menuDataNode);

                        CreatePageData(item.strMenuID, false, true, true);
                    }
                    else
                    {
                        if (syncDB)
                        {
                            FSLogger.InfoC("update DBCache! MenuID: [%s1] -> [%s2]", menuDataNode.strCurrentMenuID, menuDataNode.bEnable ? "T" : "F");
                            Singleton.Resolve<DataDBCache>().InsertData(menuDataNode);
                        }

                        //如果需要遍历标志  对item进行遍历
                        if (traverseTag)
                        {
                            // Outside initial loading, traversal into children is deferred. A
                            // Normal-priority event queues an UpdatePageDataAuto command for the
                            // child's ID in LazyDataCommandTask. Since C# 5, each foreach
                            // iteration has its own item variable, so each lambda captures its own
                            // child.
                            FSEventManager.Send<FSEventManager.Object>(unused =>
                            {
                                LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageDataAuto, item.strMenuID));
                            }, null, FSEventManager.Priority.Normal);
                        }
                    }
                }
            }   //section循环

            FSLogger.InfoC("HandlePageData End!");
            return;
        }

        //列表项-设置类 设置项
        private void UpdateSubMenuItemUIData(MenuItemUIData UId, string MenuID, bool bLanChange)
        {
            if (UId.bDynamicVisible)
            {
                UId.bVisible = Singleton<DataProvider>.GetInstance().GetItemVisible(MenuID);
            }

            if (UId.bVisible)
            {
                string strName = "";
                if (bLanChange)
                {
                    Singleton<DataProvider>.GetInstance().GetItemDisplayName(MenuID, ref strName);
                    UId.strDisplayName = strName;
                }

                if (UId.strUIStyle != "title")
                {
                    string strListValue = "";
                    string strValue = "";
                    Singleton<DataProvider>.GetInstance().GetItemValue(MenuID, ref strValue, ref strListValue);
                    UId.strItemValue = strListValue;
                    UId.strItemDisplayValue = strValue;
                }

                if (UId.strUIStyle == "title.slider.value")
                {
                    double minValue;
                    double maxValue;
                    double strpValue;
                    Tizen.TV.Service.Settings.Settings.GetItemMinMaxStepValue(MenuID, out minValue, out maxValue, out strpValue);
                    UId.fMinValue = minValue;
                    UId.fMaxValue = maxValue;
                    UId.fStepValue = strpValue;
                }
            }
        }
        /// <summary>
        /// Builds one row item for a sub-item page. It returns null when the item is not visible or
        /// when any call throws (the exception is logged), and CreateSubMenuitemSection skips null
        /// results. Category and order index are left for the caller to set.
        /// </summary>
        public MenuItemData CreateSubMenuItemData(string MenuID, int depth)
        {
            try
            {
                FSLogger.Info("CreateSubMenuItemData " + MenuID);
                bool isDynamicVisible = Singleton<DataProvider>.GetInstance().GetItemFlagDynamicVisible(MenuID);
                bool isVisible = Singleton<DataProvider>.GetInstance().GetItemVisible(MenuID);
                if (!isVisible)//不可见的加到DB中了，查询出来什么都做不了
                {
                    //display false not added to the DB
                    FSLogger.ErrorC("not add item to DB when invisible");
                    return null;
                }
                MenuItemUIData UId = new MenuItemUIData();
                MenuItemHelpData helpData = new MenuItemHelpData();
                UId.bVisible = isVisible;
                FSLogger.InfoC("UId.bVisible: %s1", UId.bVisible ? "True" : "False");
                if (isVisible)
                {
                    //标题文本（左）样式
                    string strStyle = "";
                    Singleton<DataProvider>.GetInstance().GetItemStyle(MenuID, ref strStyle);
                    UId.strUIStyle = strStyle;
                    FSLogger.InfoC("strStyle: %s1", strStyle);
                    UId.strSelectStyle = "subitem";
                    UId.bDynamicVisible = isDynamicVisible;

                    //详细子页面样式
                    string strUIStyle = "";
                    Singleton<DataProvider>.GetInstance().GetItemSettingsUIStyle(MenuID, ref strUIStyle);
                    FSLogger.InfoC("strUIStyle: %s1", strUIStyle);
                    // Both popup option-list styles replace the left-side row style with
                    // "title.value.arrow".
                    if (strUIStyle == "popup.optionlist" ||
                        strUIStyle == "popup.icon.optionlist")
                    {
                        UId.strUIStyle = "title.value.arrow";
                    }

                    if (strUIStyle == "popup.optionlist")
                    {
                        UId.strUIStyle = "title.value.arrow";
                    }
                    // strSelectStyle is overwritten with the item's settings UI style, replacing
                    // "subitem". This is the same value that CreatePageData branches on when this
                    // item's own page is built.
                    UId.strSelectStyle = strUIStyle;



                    //标题
                    string strName = "";
                    Singleton<DataProvider>.GetInstance().GetItemDisplayName(MenuID, ref strName);
                    UId.strDisplayName = strName;
                    UId.nGroupId = Singleton<DataProvider>.GetInstance().GetItemGroupId(MenuID);
                    //数值
                    if (("title" != strStyle) || (MenuID == "remote-control"))
                    {
                        // The value is read for every style except plain "title". "remote-control"
                        // also gets its value even when it is title-styled.
                        string strListValue = "";
                        string strValue = "";
                        Singleton<DataProvider>.GetInstance().GetItemValue(MenuID, ref strValue, ref strListValue);
                        UId.strItemValue = strListValue;
                        UId.strItemDisplayValue = strValue;
                        // Slider items also take their minimum, maximum and step from
                        // Settings.GetItemMinMaxStepValue.
                        if (strStyle == "title.slider.value")
                        {
                            double minValue;
                            double maxValue;
                            double strpValue;
                            Tizen.TV.Service.Settings.Settings.GetItemMinMaxStepValue(MenuID, out minValue, out maxValue, out strpValue);
                            UId.fMinValue = minValue;
                            UId.fMaxValue = maxValue;
                            UId.fStepValue = strpValue;
                        }
                        else if (strStyle == "icon.title.value")
                        {
                            // Icon styles add one icon ("icon.title.value") or two icons
                            // ("icon.title.icon") taken from the title icon paths.
                            string strIconPath = "";
                            Singleton<DataProvider>.GetInstance().GetItemTitleIconPath(MenuID, ref strIconPath);
                            UId.strItemFirstIcon = strIconPath;
                            FSLogger.InfoC("strItemFirstIcon:%s1", UId.strItemFirstIcon);
                        }
                        else if (strStyle == "icon.title.icon")
                        {
                            string icon1path = "";
                            string icon2path = "";
                            Singleton<DataProvider>.GetInstance().GetItemTitleIconPath(MenuID, ref icon1path);
                            UId.strItemFirstIcon = icon1path;
                            Singleton<DataProvider>.GetInstance().GetItemTitleSecondIconPath(MenuID, ref icon2path);
                            UId.strItemSecondIcon = icon2path;
                            FSLogger.InfoC("strItemFirstIcon:%s1", UId.strItemFirstIcon);
                            FSLogger.InfoC("strItemSecondIcon:%s1", UId.strItemSecondIcon);
                        }
                    }
                    //help信息
                    if (depth > 1)
                    {
                        // Help is filled only when depth is greater than 1, so items listed on
                        // depth-1 pages keep an empty help object. The help image path is looked
                        // up only when the help text is not empty.
                        string strHelpStyle = "";
                        Singleton<DataProvider>.GetInstance().GetItemHelpStyle(MenuID, ref strHelpStyle);
                        string strHelpText = "";
                        Singleton<DataProvider>.GetInstance().GetItemHelpText(MenuID, ref strHelpText);
                        string strImagePath = "";
                        if (strHelpText != "")
                        {
                            Singleton<DataProvider>.GetInstance().GetItemHelpImagePath(MenuID, ref strImagePath);
                        }
	                    helpData.strHelpStyle = strHelpStyle;
                        helpData.strHelpText = strHelpText;
                        helpData.strHelpImagePath = strImagePath;
                        FSLogger.InfoC("strHelpStyle: %s1", strHelpStyle);
                        FSLogger.InfoC("strHelpText: [%s1]", strHelpText);
                        FSLogger.InfoC("strHelpImagePath: %s1", strImagePath);

                        // Items whose page style is "page.topitemris.list" also carry description
                        // text and a description image in their help data.
                        if (strUIStyle == "page.topitemris.list")
                        {
                            string strHelpDesText = "";
                            Singleton<DataProvider>.GetInstance().GetItemDescriptionText(MenuID, ref strHelpDesText);
                            helpData.strDescription = strHelpDesText;
                            FSLogger.InfoC("strDesText " + strHelpDesText);
                            string stDesImage = "";
                            Singleton<DataProvider>.GetInstance().GetItemDescriptionImagePath(MenuID, ref stDesImage);
                            helpData.strDescriptionImage = stDesImage;
                            FSLogger.InfoC("strDesImage " + stDesImage);
                        }
                    }

                    // bFlagPin records the provider's PIN flag for this item.
                    bool needShowPinPpup = Singleton<DataProvider>.GetInstance().GetItemPinFlag(MenuID);
                    FSLogger.InfoC(MenuID + " needShowPinPopup:" + needShowPinPpup);
                    UId.bFlagPin = needShowPinPpup;
                }

                MenuItemData menuItemData = new MenuItemData();
                menuItemData.strMenuID = MenuID;
                menuItemData.UIData = UId;
                menuItemData.helpData = helpData;
                FSLogger.Info("CreateSubMenuItemData " + MenuID + " END");
                return menuItemData;
            }
            catch (Exception e)
            {
                // Any exception while gathering item data is logged, and the item is returned as
                // null so that the caller skips it.
                FSLogger.Error(e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Builds one section from the child IDs returned by GetSubItemList. Null children are
        /// skipped, and index advances only for children that are kept, so here the order indices
        /// have no gaps. It returns null on any exception, which leaves the page's section list
        /// null.
        /// </summary>
        private List<SectionData> CreateSubMenuitemSection(string MenuID, int depth, string strCategory)
        {
            FSLogger.InfoC("CreateSubMenuitemSection [%s1] Start!", MenuID);
            try
            {
                List<SectionData> SectionDataList = new List<SectionData>();

                SectionData sectionData = new SectionData();
                List<MenuItemData> MenuItemDataList = new List<MenuItemData>();

                List<string> optionList = Singleton<DataProvider>.GetInstance().GetSubItemList(MenuID);

                int index = 0;
                foreach (string optionValue in optionList)
                {
                    MenuItemData menuItemData = CreateSubMenuItemData(optionValue, depth);
                    FSLogger.InfoC("menuitem: %s1", optionValue);
                    if (menuItemData != null)
                    {
                        menuItemData.nOrderIndex = index;
                        FSLogger.InfoC("index: %d1", index);
                        // On depth-1 pages each child is its own category. Deeper pages pass on
                        // strCategory, which CreatePageData takes from the second entry of the
                        // menu path. For example, path [A, B, C] gives depth 3, parent B and
                        // category B.
                        if (1 == depth)
                        {
                            menuItemData.strCategory = optionValue;
                        }
                        else
                        {
                            menuItemData.strCategory = strCategory;
                        }
                        MenuItemDataList.Add(menuItemData);
                        index++;
                    }
                }

                sectionData.MenuItemDataList = MenuItemDataList;
                SectionDataList.Add(sectionData);

                FSLogger.InfoC("CreateSubMenuitemSection [%s1] End!", MenuID);

                return SectionDataList;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Fills the option's data through UpdateSubListUIData and then fixes its styles.
        /// CreateSublistSection later replaces strUIStyle with "option".
        /// </summary>
        private MenuItemUIData CreateSubListUIData(string MenuID, string optionValue)
        {
            MenuItemUIData UId = new MenuItemUIData();

            bool preVisible = UId.bVisible;
            UpdateSubListUIData(UId, MenuID, optionValue);
            FSLogger.InfoC("UId.bVisible from %s1 to %s2", preVisible ? "True" : "False", UId.bVisible ? "True" : "False");
            UId.strUIStyle = "title";
            UId.bDynamicVisible = true;
            UId.strSelectStyle = "option";

            return UId;
        }


        /// <summary>
        /// Maps one custom help entry to head-style help that holds its text and image path.
        /// </summary>
        private MenuItemHelpData CreateHelpData(HELP_CUSTOM_DATA optionValue)
        {
            MenuItemHelpData helpData = new MenuItemHelpData
            {
                strHelpText = optionValue.strText,
                strHelpStyle = "head",
                strHelpImagePath = optionValue.strImagePath
            };

            return helpData;
        }

        /// <summary>
        /// Visibility comes from GetSubListItemVisible. For offtimer1-weekcheckbox, every option is
        /// shown and the same query result is reused as its selected state. Display name, value and
        /// enable state are read only for visible options, and the display value is left empty.
        /// </summary>
        private void UpdateSubListUIData(MenuItemUIData UId, string MenuID, string optionValue)
        {
            bool preVisible = Singleton<DataProvider>.GetInstance().GetSubListItemVisible(MenuID, optionValue);
            if ("offtimer1-weekcheckbox" == MenuID)
            {
                UId.bVisible = true;
            }
            else
            {
                UId.bVisible = preVisible;
            }


            if (UId.bVisible)
            {
                //display
                string strName = "";
                Singleton<DataProvider>.GetInstance().FindListItemDisplayNameByValue(MenuID, optionValue, ref strName);
                UId.strDisplayName = strName;

                //value
                UId.strItemValue = optionValue;
                UId.strItemDisplayValue = "";

                UId.bEnable = Singleton<DataProvider>.GetInstance().GetSubListItemEnable(MenuID, optionValue);
                FSLogger.InfoC("UId.bEnable" + UId.bEnable);

                //own option
                if ("offtimer1-weekcheckbox" == MenuID)
                {
                    UId.bSelect = preVisible;
                    FSLogger.InfoC("option bSelect is" + preVisible);
                }
            }
        }

        /// <summary>
        /// Builds one item per speaker from GetSpeakerList. All items share the MenuID
        /// "soundoutput" and are told apart by strItemValue, the enum name of the speaker type.
        /// Every item gets the same sound-output title as head help. The group defaults to 0.
        /// </summary>
        private List<SectionData> CreateSpeakerListSection()
        {
            List<SectionData> SectionDataList = new List<SectionData>();

            SectionData sectionData = new SectionData();
            List<MenuItemData> MenuItemDataList = new List<MenuItemData>();

            List<SPEAKER_ITEM_INFO> optionList = Singleton<DataProvider>.GetInstance().GetSpeakerList();
            var strText = Singleton<DataProvider>.GetInstance().GetSoundOutputTitle();

            for (int index = 0; index < optionList.Count; index++)
            {
                MenuItemData menuItemData = new MenuItemData();
                menuItemData.strMenuID = "soundoutput";
                MenuItemUIData UId = new MenuItemUIData();

                UId.bVisible = true;
                UId.bDynamicVisible = true;
                UId.bEnable = true;
                UId.strUIStyle = "icon.title";
                UId.strSelectStyle = "option";
                UId.bSelect = optionList[index].bSelect;
                FSLogger.InfoC("UId.bSelect" + UId.bSelect);

                UId.strItemValue = optionList[index].eType.ToString();
                UId.strDisplayName = optionList[index].strName;
                UId.strDisplayIcon = optionList[index].strIconImage;
                UId.nGroupId = 0;

                // These four output types switch to a value-showing style that displays the device
                // info, and they also trigger the OQC auto-test hook. This happens once for each
                // matching speaker entry.
                if ((OutputSoundType.OUTPUT_TV == optionList[index].eType) ||
                    (OutputSoundType.OUTPUT_EARC == optionList[index].eType) ||
                    (OutputSoundType.OUTPUT_FEED_THROUGH == optionList[index].eType) ||
                    (OutputSoundType.OUTPUT_HT == optionList[index].eType))
                {
                    UId.strUIStyle = "icon.title.value";

                    UId.strItemDisplayValue = Singleton<DataProvider>.GetInstance().GetQSymphonyDeviceInfo();
                    OQCTestUtil.OqcAutoTest("soundoutput", OQCTestUtil.OQC_TEST_TYPE.OQC_OPERATION);

                    FSLogger.InfoC("optionList[i].strItemDisplayValue: %s1", UId.strItemDisplayValue);
                }
                // The two internal-speaker types move to group 1 with a plain title style. The
                // Dolby Atmos entry takes its enable state from QSymButtonEnable, which makes a
                // D-Bus query every time the list is built.
                if ((OutputSoundType.OUTPUT_INTERNAL_SPEAKER_3_0 == optionList[index].eType) || (OutputSoundType.OUTPUT_INTERNAL_SPEAKER_DOLBY_ATMOS == optionList[index].eType))
                {
                    if (OutputSoundType.OUTPUT_INTERNAL_SPEAKER_3_0 == optionList[index].eType)
                    {
                        UId.strSelectStyle = "ui-gadget"; //Logic for WOW UI setting is different to normal TV sound setting UI.
                    }
                    UId.strUIStyle = "title";
                    UId.nGroupId = 1;
                    if (OutputSoundType.OUTPUT_INTERNAL_SPEAKER_DOLBY_ATMOS == optionList[index].eType)
                    {
                        UId.bEnable = QSymButtonEnable();
                    }
                }

                MenuItemHelpData helpData = new MenuItemHelpData();
                helpData.strHelpStyle = "head";
                helpData.strHelpText = strText;
                menuItemData.helpData = helpData;
                FSLogger.InfoC("optionList[i].strName: %s1", optionList[index].strName);

                menuItemData.UIData = UId;
                menuItemData.nOrderIndex = index;
                FSLogger.InfoC("index: %d1", index);
                MenuItemDataList.Add(menuItemData);
            }
            sectionData.MenuItemDataList = MenuItemDataList;
            SectionDataList.Add(sectionData);

            return SectionDataList;

        }

        /// <summary>
        /// Builds the page header and sections for MenuID. The three top-level IDs get depth 1 and
        /// skip the settings UI style query, so their empty style selects the sub-item branch.
        /// Other pages take their depth from the length of the menu path. A style that matches
        /// neither branch leaves SectionDataList null.
        /// </summary>
        private PageData CreatePageData(string MenuID, bool syncEnable = false, bool traverseTag = false, bool initData = false)
        {

            FSLogger.InfoC("CreatePageData [%s1] Start!", MenuID);

            PageData pageData = new PageData();
            pageData.strMenuID = MenuID;

            // The CheckTime object is scoped by using, so its lifetime covers exactly the building
            // of the page.
            using (new CheckTime("InitPageData  ID: " + MenuID))
            {
                string parentSelectStyle = "";
                string subidStyle = "";
                if ("mainmenu" == MenuID ||
                    "accessibility-shortcuts-menu" == MenuID ||
                    "accessibility-shortcuts-menu-disabletv" == MenuID)
                {

                    string strName = "";
                    Singleton<DataProvider>.GetInstance().GetItemDisplayName(MenuID, ref strName);
                    FSLogger.InfoC("strName: %s1", strName);
                    pageData.strTitle = strName;
                    pageData.depth = 1;
                    pageData.strPageListStyle = "subItem";
                }
                else
                {
                    //非顶层页面
                    //name
                    string strName = "";
                    Singleton<DataProvider>.GetInstance().GetItemDisplayName(MenuID, ref strName);
                    pageData.strTitle = strName;
                    //parent
                    List<string> path = Singleton<DataProvider>.GetInstance().GetMenuItemPath(MenuID);
                    // The parent is the second-to-last path entry, and the category source is the
                    // second entry. For paths shorter than 2, the parent and the category both
                    // stay empty.
                    int depth = path.Count;
                    if (depth >= 2)
                    {
                        pageData.strParentMenuID = path[depth - 2];
                        subidStyle = path[1];
                    }
                    FSLogger.InfoC("depth: %d1", depth);
                    pageData.depth = depth;

                    Singleton<DataProvider>.GetInstance().GetItemSettingsUIStyle(MenuID, ref parentSelectStyle);
                }


                FSLogger.InfoC("parentSelectStyle " + parentSelectStyle);
                if (parentSelectStyle == SelectStyle.CtxPopop ||
                    parentSelectStyle == SelectStyle.CtxPopopBottom ||
                    parentSelectStyle == SelectStyle.CtxPopopBottomShortCut ||
                    parentSelectStyle == SelectStyle.PageRisOptionList ||
                    "offtimer1-weekcheckbox" == MenuID)
                {
                    FSLogger.InfoC("traverseTag" + traverseTag);
                    // Traversal never descends into option lists. Null is returned before any
                    // sections are built, so nothing is stored for their options.
                    if (traverseTag) return null;
                    pageData.strPageListStyle = "subList";
                    pageData.SectionDataList = CreateSublistSection(MenuID);
                }
                else if (parentSelectStyle == SelectStyle.PageInputSignalPlus ||
                         parentSelectStyle == SelectStyle.PageRemoteControl ||
                         parentSelectStyle == "" ||
                         parentSelectStyle == "page.topitemris.list")
                {
                    pageData.strPageListStyle = "subItem";
                    pageData.SectionDataList = CreateSubMenuitemSection(MenuID, pageData.depth, subidStyle);
                }
            }
            // Storing happens here only when traversing. syncDB is !syncEnable, so when
            // GetPageData is going to sync, the cache write is left to SyncPageDataEnable.
            if (traverseTag)
            {
                HandlePageData(pageData, traverseTag,!syncEnable, initData);
            }

            FSLogger.InfoC("CreatePageData [%s1] End!", MenuID);
            return pageData;
        }

        /// <summary>
        /// Refreshes the first item whose ID equals MenuID, in place, through
        /// UpdateSubMenuItemUIData. breakTag lets it leave both loops as soon as that item is
        /// found. Option-list pages are returned unchanged.
        /// </summary>
        private PageData SyncMenuItemData(PageData pageData, string MenuID, bool bLanChange = false)
        {

            if (pageData.strPageListStyle == "subList")
            {
                //suboptin nothing
                FSLogger.ErrorC("suboption ignore when update %s1", pageData.strMenuID);
                return pageData;
            }


            bool breakTag = false;
            foreach (SectionData section in pageData.SectionDataList)
            {
                //最多有两层
                foreach (MenuItemData item in section.MenuItemDataList)
                {
                    if (item.strMenuID == MenuID)
                    {
                        UpdateSubMenuItemUIData(item.UIData, item.strMenuID, bLanChange);                        
                        breakTag = true;
                        break;
                    }
                }
                if (breakTag)
                {
                    break;
                }
            }

            return pageData;
        }

        /// <summary>
        /// Re-reads bEnable for each visible item, then stores the page with HandlePageData's
        /// defaults: no traversal, cache sync on, and no initial loading. Stale children are
        /// therefore removed and every item is re-inserted with its current enable state. Pages
        /// with no sections, and option-list pages, are returned unchanged.
        /// </summary>
        private PageData SyncPageDataEnable(PageData pageData, string MenuID)
        {
            FSLogger.Info(pageData.strMenuID + " " + pageData.strPageListStyle);
            if (pageData.SectionDataList == null)
            {
                FSLogger.Error("SectionDataList null");
                return pageData;
            }
            if (pageData.strPageListStyle == "subList")
            {
                //suboptin nothing
                FSLogger.ErrorC("subotion enable get when update %s1", MenuID);
                return pageData;
            }

            using (new CheckTime("SyncPageDataEnable  ID: " + MenuID))
            {
                foreach (SectionData section in pageData.SectionDataList)
                {
                    foreach (MenuItemData item in section.MenuItemDataList)
                    {
                        if(item.UIData.bVisible)
                        {
                            item.UIData.bEnable = Singleton<DataProvider>.GetInstance().GetItemEnable(item.strMenuID);
                        }
                    }
                }
            }

            HandlePageData(pageData);
            return pageData;
        }

        /// <summary>
        /// Works like SyncPageDataEnable but for the single item matching MenuID, and it writes
        /// nothing to the cache. Option-list pages and hidden items keep their enable state.
        /// </summary>
        private PageData SyncMenuItemEnable(PageData pageData, string MenuID)
        {
            if (pageData.strPageListStyle == "subList")
            {
                //suboptin nothing
                FSLogger.ErrorC("subotion enable get when update %s1", pageData.strMenuID);
                return pageData;
            }

            List<SectionData> SectionDataList = pageData.SectionDataList;

            bool breakTag = false;
            foreach (SectionData section in SectionDataList)
            {
                //最多有两层
                foreach (MenuItemData item in section.MenuItemDataList)
                {
                    if (item.strMenuID == MenuID)
                    {
                        FSLogger.InfoC("update MenuID: %s1", MenuID);
                        if (item.UIData.bVisible)
                        {
                            item.UIData.bEnable = Singleton<DataProvider>.GetInstance().GetItemEnable(item.strMenuID);
                        }
                        breakTag = true;
                        break;
                    }
                }
                if (breakTag)
                {
                    break;
                }
            }

            return pageData;
        }

        /// <summary>
        /// Opens the D-Bus connection, queries availability once, and closes the connection again
        /// before returning. Only the value 1 counts as available. Any other result, such as 0,
        /// gives false.
        /// </summary>
        private bool QSymButtonEnable()
        {
            Tizen.TV.Connectivity.ExternalSpeaker.SSCBridgeAPI.InitDbusConnection();

            var iEnable = 0;
            var bEnable = false;

            iEnable = Tizen.TV.Connectivity.ExternalSpeaker.SSCBridgeAPI.getQSymphonyAvailable();
            FSLogger.InfoC("iEnable = %d1", iEnable);

            if (1 == iEnable)
            {
                bEnable = true;
                FSLogger.InfoC("QSymButton Enable");
            }
            SSCBridgeAPI.FiniDbusConnection();
            return bEnable;
        }
    }
}
