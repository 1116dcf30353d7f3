/*
 * Creates settings view plugin pages, keeps them in a map keyed by menu ID, and drives their
 * lifecycle. Create picks a concrete page class from the tile's menu ID or select style, registers
 * its preset once, stores it in the map and, for sub-pages, links it under an already-mapped
 * parent. Destroy, Show, Hide and InitViewFocus walk that parent/child tree recursively. Start,
 * Stop, Update, SetFocus and the item-update calls forward to a single page. Only pages made
 * through Create can be found by menu ID, which UpdateAllItem(string) and UpdateChildrenPage rely
 * on.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using System;

using System.Linq;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.App.Menu;

internal class SettingViewPluginPageManager : Singleton<SettingViewPluginPageManager>
{
    /// <summary>
    /// Preset names already handed to PresetManager.RegisterPreset by this manager, so each name is
    /// registered at most once.
    /// </summary>
    private HashSet<string> registeredPreset = new HashSet<string>();

    /// <summary>
    /// Static, so it is shared by every manager instance; it holds at most one page per menu ID
    /// because Create destroys an existing entry before adding a new one, and Destroy removes the
    /// entry.
    /// </summary>
    private static Dictionary<string, SettingViewPluginPageBase> pageMap = new Dictionary<string, SettingViewPluginPageBase>();
    /// <summary>
    /// Returns null only for a null or empty menu ID; otherwise it returns a fresh page, because
    /// CreateViewPluginPage always falls back to a default class. The page is not added to pageMap
    /// here.
    /// </summary>
    public SettingViewPluginPageBase Instance(string menuID, string selectStyle)
    {
        FSLogger.InfoC("Get ViewPluginPage Instance [%s1] [%s2]", menuID, selectStyle);
        SettingViewPluginPageBase viewPluginPage = null;
        if (string.IsNullOrEmpty(menuID))
        {
            FSLogger.InfoC("menuID is Null");
            return viewPluginPage;
        }
        viewPluginPage = CreateViewPluginPage(menuID, selectStyle);
        return viewPluginPage;
    }

    /// <summary>
    /// Create viewPluginPage
    /// </summary>
    /// <param name="parentPageMenuID">parentPageMenuID</param>
    /// <param name="parentView">parentView</param>
    /// <param name="rootTile">A tile model.</param>
    /// <returns>Instace of ViewPluginPage</returns>
    public SettingViewPluginPageBase Create(string parentPageMenuID, FluxView parentView, NSTile rootTile)
    {
        // A null tile is logged as an exception and yields null, with nothing created or mapped.
        if (rootTile == null)
        {
            FSLogger.Exception(new Exception("Tile should not be null!"));
            return null;
        }
        FSLogger.InfoC("ViewPluginPage Create [%s1] [%s2]", rootTile.MenuID, parentPageMenuID);
        
        // A tile with an empty menu ID also yields null (see the final return) without touching
        // pageMap.
        if (!string.IsNullOrEmpty(rootTile.MenuID))
        {
            // An older page under the same ID is fully destroyed first, with its children and its
            // link to its parent. Without this, pageMap.Add below would throw on the duplicate
            // key.
            if (pageMap.ContainsKey(rootTile.MenuID))
            {
                Destroy(pageMap[rootTile.MenuID]);
            }
            SettingViewPluginPageBase viewPluginPage = Singleton<SettingViewPluginPageManager>
                                                                .GetInstance()
                                                                .Instance(rootTile.MenuID, rootTile.UIData.strSelectStyle);
            if (viewPluginPage != null)
            {
                // The preset is registered before the page's own Create runs.
                CheckPresetRegistered(viewPluginPage);				
                // The page is mapped before its Create call, so it can already be looked up by
                // menu ID while it builds.
                pageMap.Add(rootTile.MenuID, viewPluginPage);

                viewPluginPage.Create(parentView, rootTile);

                // Linking happens only when a parent ID is given and the tile is a SubPage. If the
                // parent is not mapped, the page is still returned but stays unlinked, so
                // destroying or showing that parent will not reach it.
                if (!string.IsNullOrEmpty(parentPageMenuID) && rootTile.tileUIType == TileUIType.SubPage)
                {
                    if(pageMap.ContainsKey(parentPageMenuID)){
                        // Setting Parent lets a later top-level Destroy of this page remove it
                        // from the parent's Children list.
                        viewPluginPage.Parent = pageMap[parentPageMenuID];
                        FSLogger.InfoC("Add Children [%s1] -> [%s2]", parentPageMenuID, rootTile.MenuID);
                        pageMap[parentPageMenuID].Children.Add(viewPluginPage);
                    }
                    else{
                        FSLogger.InfoC("PageMap Not Contain Parent [%s1]", parentPageMenuID);
                    }
                }
                else
                {
                    FSLogger.InfoC("Do Not Need Add Children");
                }
                return viewPluginPage;
            }
            else
            {
                FSLogger.ErrorC("Viewplugin is null");
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// Update
    /// </summary>
    /// <param name="curr">A current view plugin page.</param>
    /// <param name="tile">A tile model.</param>
    /// <returns>Bool</returns>
    public bool Update(SettingViewPluginPageBase curr, NSTile tile)
    {
        if(curr == null)
        {
            FSLogger.ErrorC("Viewplugin is null");
            return false;
        }
        FSLogger.InfoC("ViewPluginPage Update [%s1] ", curr.RootTile.MenuID);
        FSLogger.InfoC("MenuID Update [%s1] -> [%s2]", curr.RootTile.MenuID, tile.MenuID);
        // Only the page's content is updated; pageMap keeps the page under the key it was created
        // with, even if the new tile carries a different menu ID.
        curr.Update(tile);
        return true;
    }

    /// <summary>
    /// Destroy
    /// </summary>
    /// <param name="plugin">A current view plugin page.</param>
    /// <param name="bRemovefromParent">bRemovefromParent</param>
    public void Destroy(SettingViewPluginPageBase plugin, bool bRemovefromParent = true)
    {
        if(plugin == null)
        {
            FSLogger.ErrorC("Viewplugin is null");
            return;
        }
        FSLogger.InfoC("ViewPluginPage Destroy [%s1] ", plugin.RootTile.MenuID);
        FSLogger.InfoC("plugin.Children.Count [%d1] ", plugin.Children.Count);
        // Children are destroyed first with bRemovefromParent false, so they do not remove
        // themselves from the list being walked. The count is read once, and the list is cleared
        // afterwards in one step.
        for (int childIdx = plugin.Children.Count, i = 0; i < childIdx; i++)
        {
            SettingViewPluginPageBase viewPluginPage = plugin.Children[i];
            if(viewPluginPage == null)
                continue;
            Destroy(viewPluginPage, false);
        }
        plugin.Children.Clear();

        // Only the outermost call detaches the page from its parent; nested calls skip this
        // because the parent's list is cleared above.
        if (bRemovefromParent && plugin.Parent != null)
        {
            FSLogger.InfoC("Remove Children [%s1] -> [%s2]", plugin.Parent.RootTile.MenuID, plugin.RootTile.MenuID);
            plugin.Parent.Children.Remove(plugin);
        }

        plugin.Destroy();
        // The map entry is removed by the root tile's menu ID after the page's own Destroy, so the
        // ID is free for a new Create.
        pageMap.Remove(plugin.RootTile.MenuID);        
    }
    /// <summary>
    /// Start
    /// </summary>
    /// <param name="plugin">A current view plugin page.</param>
    public void Start(SettingViewPluginPageBase plugin)
    {
        if(plugin == null)
        {
            FSLogger.ErrorC("Viewplugin is null");
            return;
        }
        FSLogger.InfoC("ViewPluginPage Start [%s1] ", plugin.RootTile.MenuID);
        plugin.Start();
    }
    /// <summary>
    /// Stop
    /// </summary>
    /// <param name="plugin">A current view plugin page.</param>
    /// <param name="keepVM">keepVM</param>
    public void Stop(SettingViewPluginPageBase plugin, bool keepVM)
    {
        if(plugin == null)
        {
            FSLogger.ErrorC("Viewplugin is null");
            return;
        }
        FSLogger.InfoC("ViewPluginPage Stop [%s1] ", plugin.RootTile.MenuID);
        plugin.Stop(keepVM);
    }
    /// <summary>
    /// Show
    /// </summary>
    /// <param name="plugin">A current view plugin page.</param>
    public void Show(SettingViewPluginPageBase plugin, bool withAnimation = true)
    {
        if(plugin == null)
        {
            FSLogger.ErrorC("Viewplugin is null");
            return;
        }
        FSLogger.InfoC("ViewPluginPage Show [%s1] ", plugin.RootTile.MenuID);
        // The parent is shown before its children, depth-first, and each child gets the same
        // animation flag.
        plugin.Show(withAnimation);

        if (plugin.Children.Count > 0)
        {
            foreach (SettingViewPluginPageBase childPlugin in plugin.Children)
            {
                Show(childPlugin, withAnimation);
            }
        }
    }
    /// <summary>
    /// Hide
    /// </summary>
    /// <param name="plugin">A current view plugin page.</param>
    public void Hide(SettingViewPluginPageBase plugin)
    {
        if(plugin == null)
        {
            FSLogger.ErrorC("Viewplugin is null");
            return;
        }
        FSLogger.InfoC("ViewPluginPage Hide [%s1] ", plugin.RootTile.MenuID);
        // DataProvider is told the page is about to pop before it is hidden; this also happens for
        // every child through the recursive call below.
        Singleton<DataProvider>.GetInstance().PreparePopPage(plugin.RootTile.MenuID);
        if (plugin.RootTile.MenuID == "offtimer1")
        {
            // Hiding this one page also resets its data item to "NONE".
            Singleton<DataProvider>.GetInstance().SetItemValue("offtimer1", "NONE", false);
        }
        plugin.Hide();
        // Children are hidden after their parent, recursively, in list order.
        if (plugin.Children.Count > 0)
        {
            foreach (SettingViewPluginPageBase childPlugin in plugin.Children)
            {
                Hide(childPlugin);
            }
        }
    }
    /// <summary>
    /// SetFocus
    /// </summary>
    /// <param name="plugin">A current view plugin page</param>
    /// <param name="focusTile">focusTile</param>
    /// <param name="focusedVpObj">focusedVpObj</param>
    /// <param name="defaultFocus">defaultFocus</param>
    /// <param name="selectFocusItem">selectFocusItem</param>
    public bool SetFocus(SettingViewPluginPageBase plugin, NSTile focusTile, VPFocusedObj focusedVpObj, bool defaultFocus = true, bool selectFocusItem = false, bool notifyEvent = true)
    {
        if(plugin == null)
        {
            FSLogger.ErrorC("Viewplugin is null");
            return false;
        }
        FSLogger.InfoC("ViewPluginPage SetFocus [%s1] . focusTile: [%s2] focusedVpObj: [%s3] defaultFocus: [%s4]", plugin.RootTile.MenuID, focusTile?.MenuID, FSLogger.GetEnumName(focusedVpObj), (defaultFocus == true ? "true" : "false"));
        // OnFocused returns the page's own result. OnUnfocused and OnSelected both unfocus the
        // page and return true, differing only in the first flag (false versus true). Any other
        // value logs an error and returns false.
        switch (focusedVpObj)
        {
            case VPFocusedObj.OnFocused:
                return plugin.OnFocused(defaultFocus, focusTile, selectFocusItem, notifyEvent);
                
            case VPFocusedObj.OnUnfocused:
                plugin.OnUnfocused(false, notifyEvent);
                return true;
                
            case VPFocusedObj.OnSelected:               
                plugin.OnUnfocused(true, notifyEvent);
                return true;

            default:
                FSLogger.ErrorC("Please Check the focusedVpObj.");
                break;
        }
        return false;
    }

    /// <summary>
    /// InitViewFocus
    /// </summary>
    /// <param name="plugin">A current view plugin page</param>
    /// <param name="firstTTS">First TTS</param>
    public void InitViewFocus(SettingViewPluginPageBase plugin, bool firstTTS = false)
    {
        if(plugin == null)
        {
            FSLogger.ErrorC("Viewplugin is null");
            return;
        }
        FSLogger.InfoC("ViewPluginPage InitViewFocus [%s1] [%s2].", plugin.RootTile.MenuID, CommonUtil.Bool2String(firstTTS));
        // The same firstTTS flag is passed down to every descendant, parent first.
        plugin.InitViewFocus(firstTTS);
        if (plugin.Children.Count > 0)
        {
            foreach (SettingViewPluginPageBase childPlugin in plugin.Children)
            {
                InitViewFocus(childPlugin, firstTTS);
            }
        }
    }
    /// <summary>
    /// UpdateItem
    /// </summary>
    /// <param name="plugin">A current view plugin page</param>
    /// <param name="newTile">newTile</param>
    public void UpdateItem(SettingViewPluginPageBase plugin, NSTile newTile)
    {
        if(plugin == null)
        {
            FSLogger.ErrorC("Viewplugin is null");
            return;
        }
        FSLogger.InfoC("ViewPluginPage UpdateItem [%s1] [%s2]", plugin.RootTile.MenuID, newTile.MenuID);
        // The event carries the new tile and the page's root tile; the other slots are left null
        // for this event type.
        plugin.OnNotify(new PageModelEventArgs(PageEventArgs.PageEventType.ViewModelUpdateItem, null, null, null, newTile, plugin.RootTile));
    }
    /// <summary>
    /// UpdateAllItem
    /// </summary>
    /// <param name="pageMenuID">pageMenuID</param>
    /// <param name="itemUpdateType">itemUpdateType</param>
    /// <param name="notifyUpdate">notifyUpdate</param>
    public void UpdateAllItem(string pageMenuID, PageEventArgs.ViewModelItemUpdateType itemUpdateType = PageEventArgs.ViewModelItemUpdateType.UpdateAll, bool notifyUpdate = true)
    {
        if(string.IsNullOrEmpty(pageMenuID))
        {
            FSLogger.ErrorC("pageMenuID is null");
            return;
        }
        // FirstOrDefault on a missing key yields a default pair whose Value is null, so an
        // unmapped ID ends in the overload's null-page log and no event.
        UpdateAllItem(pageMap.FirstOrDefault(x => x.Key == pageMenuID).Value, itemUpdateType, notifyUpdate);
    }
    /// <summary>
    /// UpdateAllItem
    /// </summary>
    /// <param name="plugin">A current view plugin page</param>
    /// <param name="itemUpdateType">itemUpdateType</param>
    /// <param name="notifyUpdate">notifyUpdate</param>
    public void UpdateAllItem(SettingViewPluginPageBase plugin, PageEventArgs.ViewModelItemUpdateType itemUpdateType = PageEventArgs.ViewModelItemUpdateType.UpdateAll, bool notifyUpdate = true)
    {
        if(plugin == null)
        {
            FSLogger.ErrorC("Viewplugin is null");
            return;
        }
        FSLogger.InfoC("ViewPluginPage UpdateItem [%s1] [%s2]", plugin.RootTile.MenuID);
        // The update type and notify flag travel in the event for the page's OnNotify to act on.
        plugin.OnNotify(new PageModelEventArgs(PageEventArgs.PageEventType.ViewModelUpdateAllItem, itemUpdateType, notifyUpdate, null, null, plugin.RootTile));
    }
    /// <summary>
    /// UpdateChildrenPage
    /// </summary>
    /// <param name="menuID">menuID</param>
    /// <param name="eventType">eventType</param>
    public void UpdateChildrenPage(string menuID, PageEventArgs.PageEventType eventType = PageEventArgs.PageEventType.ModelDataChanged)
    {
        FSLogger.InfoC("ViewPluginPage UpdateChildrenPage [%s1].", menuID);
        // Nothing is sent if the ID is not mapped, for example after its page was destroyed; only
        // a log line is written.
        if (pageMap.ContainsKey(menuID))
        {
            // The tile is re-read from DataManager using the view model's root menu ID, so the
            // event carries the current tile rather than the page's stored RootTile. The event
            // type defaults to ModelDataChanged.
            NSTile tmp = Singleton<DataManager>.GetInstance().GetTile(pageMap[menuID].ViewModel.GetRoot().MenuID);
            pageMap[menuID].OnNotify(new PageModelEventArgs(eventType, null, null, null, null, tmp));
        }
        else
        {
            FSLogger.InfoC("ViewPluginPage UpdateChildrenPage not found [%s1].", menuID);
        }
    }
    /// <summary>
    /// IsFocusTileInPage
    /// </summary>
    /// <param name="plugin">A current view plugin page</param>
    /// <param name="focusTile">focusTile</param>
    public bool IsFocusTileInPage(SettingViewPluginPageBase plugin, NSTile focusTile)
    {
        if(plugin == null)
        {
            FSLogger.ErrorC("Viewplugin is null");
            return false;
        }
        // A null page or null tile gives false without asking the page.
        if (focusTile == null)
        {
            FSLogger.ErrorC("Focus Tile is null");
            return false;
        }
        FSLogger.InfoC("ViewPluginPage IsFocusTileInPage [%s1] [%s2].", plugin.RootTile.MenuID, focusTile.MenuID);
        return plugin.IsFocusTileInPage(focusTile);
    }

    private void CheckPresetRegistered(SettingViewPluginPageBase vp)
    {
        // The page reports its preset name and view-model type. An empty name means no preset, and
        // a name already in registeredPreset is skipped, so a second page using the same preset
        // does not re-register it.
        vp.GetPresetInfo(out string presetName, out Type presetVmType);
        if(!string.IsNullOrEmpty(presetName) && !registeredPreset.Contains(presetName))
        {
            FSLogger.InfoC("register preset - %s1", presetName);
            registeredPreset.Add(presetName);
            PresetManager.RegisterPreset(presetName, presetVmType);
        }
    }

    /// <summary>
    /// The menu ID is checked first and wins over the select style: "searchpage" with style
    /// "page.balance" gives a SearchPage. A pair matching neither switch, such as "sound" with
    /// "page.unknown", falls to BridgeDepthPage, so this never returns null.
    /// </summary>
    private SettingViewPluginPageBase CreateViewPluginPage(string menuID, string selectStyle)
    {
        switch (menuID)
        {
            case "mainmenu":
                return new FirstDepthPage();
            case "recentpage":
            case "suggestionpage":
            case "mainmenuitempage":
                return new ScrollViewItemPage();
            case "searchpage":
                return new SearchPage();
            default:
                break;
        }

        // Reached only for menu IDs outside the first switch; the page class then depends on the
        // tile's select style alone.
        switch (selectStyle)
        {
            case "page.ris.optionlist":
                return new EndDepthPageBasic_02();
            case "page.balance":
                return new BalancePage();
            case "page.remotecontrol":
                return new RemoteControlPage();
            case "page.equalizer":
                return new EqualizerPage();
            case "page.zoomposition":
                return new ZoomandPositionPage();
            case "page.inputsignalplus":
                return new InputSignalPlusPage();
            case "page.menustyle":
                return new MenuStylePage();
            case "page.topitemris.list":
                return new EndDepthPageBasic_01();
            case "popup.pixelrefresh":
                return new PixelRefreshPage();
            default:
                return new BridgeDepthPage();
        }
    }
}
