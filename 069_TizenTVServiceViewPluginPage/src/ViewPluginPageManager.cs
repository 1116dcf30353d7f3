/*
 * Public entry points that turn a tile's view-plugin entity into a live ViewPluginPageBase and
 * pass lifecycle calls on to it. Create reads the "type" field from the element's UI JSON and
 * resolves it through vvm to a factory delegate. It then registers the plugin's preset on first
 * use and calls the plugin's own Create. Instance and Verification read vvm.hashs under a lock on
 * that dictionary. Update, Destroy, Show, Hide and SetFocus time the call and hand it to the
 * plugin.
 */
using System;
using System.Text.Json;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public sealed partial class ViewPluginPageManager : Singleton<ViewPluginPageManager>
    {
        /// <summary>
        /// Only "type" is read from UIJson; the lowercase property name matches that key, because
        /// System.Text.Json matches names case-sensitively by default.
        /// </summary>
        private class UIData
        {
            public string type { get; set; }
        }

        /// <summary>
        /// Returns null for an empty classId, an unregistered key or a null delegate; an exception
        /// thrown by the factory is logged and also yields null.
        /// </summary>
        public ViewPluginPageBase Instance(string classId, string instanceId)
        {
            using (new CheckTime($"ClassID:{classId}, InstanceID:{instanceId}"))
            {
                ViewPluginPageBase ret = null;
                if (string.IsNullOrEmpty(classId))
                {
                    FSLogger.DebugC("ClassID is Null");
                    return null;
                }

                try
                {
                    DelegateFork func = null;
                    lock (this.vvm.hashs)
                    {
                        if (!vvm.hashs.ContainsKey(classId))
                        {
                            FSLogger.DebugC("Can't find the key Extension class:%s1, CNT:%d1", vvm.hashs.Count, classId);
                            return null;
                        }

                        func = vvm.Data(classId);
                        if (func == null)
                        {
                            FSLogger.DebugC("Can't find the key Component class ");
                            return null;
                        }
                    }
                    // The factory runs after the lock is released, so building a plugin does not
                    // hold the dictionary lock.
                    ret = func(instanceId);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                return ret;
            }
        }

        FluxView CreateView()
        {
            // A view centred on its parent and positioned by its own centre pivot.
            FluxView ret = new FluxView()
            {
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center,
                PositionUsesPivotPoint = true
            };
            return ret;
        }

        /// <summary>
        /// True only when classId is registered; unlike Instance, it does not check that a delegate
        /// is stored for it.
        /// </summary>
        public bool Verification(string classId)
        {
            if (string.IsNullOrEmpty(classId))
            {
                FSLogger.DebugC("Can't find the key, classId is null");
                return false;
            }

            using (new CheckTime("Verify ViewPlugin"))
            {
                try
                {
                    lock (this.vvm.hashs)
                    {
                        if (!vvm.hashs.ContainsKey(classId))
                        {
                            FSLogger.DebugC("Can't find the key Extension class:%s1, CNT:%d1", vvm.hashs.Count, classId);
                            return false;
                        }

                        return true;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                return false;
            }
        }

        private void CheckPresetRegistered(ViewPluginPageBase vp)
        {
            string registeredPresetId;
            Type presetType;
            vp.GetPresetInfo(out registeredPresetId, out presetType);
            // Null or empty preset IDs are skipped; a new ID is recorded before registration, so
            // it is never registered twice.
            if (!string.IsNullOrEmpty(registeredPresetId) && !registeredPreset.Contains(registeredPresetId))
            {
                FSLogger.InfoC("register preset - %s1", registeredPresetId);
                registeredPreset.Add(registeredPresetId);
                PresetManager.RegisterPreset(registeredPresetId, presetType);
            }
        }

        /// <summary>
        /// Returns null for a null tile, a blank UIJson, a missing type or an unresolved class. For
        /// example, UIJson {"type":"A"} becomes Instance("A", ve.InstanceID). Malformed JSON makes
        /// Deserialize throw, and nothing here catches it.
        /// </summary>
        public ViewPluginPageBase Create(FluxView parentView, Tile rootTile)
        {
            if (rootTile == null)
            {
                FSLogger.Exception(new Exception("Tile should not be null!"));
                return null;
            }

            using (new CheckTime("Create"))
            {
                Entity ve = rootTile.ViewPluginEntity;

                FSLogger.DebugC("ClassID: %s1 ID: %s2 InstanceID: %s3 UIJson: %s4", ve.ClassID, ve.ID, ve.InstanceID, ve.CurrentElement?.UIJson);
                if (!string.IsNullOrWhiteSpace(ve.CurrentElement?.UIJson))
                {
                    var uiData = JsonSerializer.Deserialize<UIData>(ve.CurrentElement.UIJson);
                    ViewPluginPageBase viewPlugin = ViewPluginPageManager.GetInstance().Instance(uiData?.type, ve.InstanceID);
                    if (viewPlugin != null)
                    {
                        FSLogger.DebugC("ViewPlugin != null");
                        UnitSize unitSize = parentView.UnitSize;
                        // Registers the preset before the plugin's Create runs.
                        CheckPresetRegistered(viewPlugin);
                        viewPlugin.Create(parentView, rootTile);
                        return viewPlugin;
                    }

                    FSLogger.ErrorC("Viewplugin is null");
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false only when curr is null; otherwise the tile is passed to the plugin and
        /// true is returned.
        /// </summary>
        public bool Update(ViewPluginPageBase curr, Tile tile)
        {
            using (new CheckTime($"Update {curr?.ClassID} / {curr?.InstanceID}"))
            {
                if (curr != null)
                {
                    curr.Update(tile);
                    return true;
                }
                return false;
            }
        }

        public void Destroy(ViewPluginPageBase plugin)
        {
            // The timing label reads the plugin's IDs before Destroy runs.
            using (new CheckTime($"Destroy {plugin.ClassID} / {plugin.InstanceID}"))
            {
                plugin.Destroy();
            }
        }

        public void Show(ViewPluginPageBase plugin, bool withAnimation = true)
        {
            using (new CheckTime($"Show {plugin.ClassID} / {plugin.InstanceID} withAnimation {withAnimation}"))
            {
                plugin.Show(withAnimation);
            }
        }

        public void Hide(ViewPluginPageBase plugin)
        {
            using (new CheckTime($"Hide {plugin.ClassID} / {plugin.InstanceID}"))
            {
                plugin.Hide();
            }
        }

        /// <summary>
        /// "default" calls OnFocused, "none" calls OnUnfocused(false) and "selected" calls
        /// OnUnfocused(true), each passing notifyEvent. Any other value, including null, which a
        /// string switch sends to default, is only logged.
        /// </summary>
        public void SetFocus(ViewPluginPageBase plugin, string focusedVpObj, bool notifyEvent = true)
        {
            if (plugin == null)
            {
                FSLogger.ErrorC("Viewplugin is null");
                return;
            }

            using (new CheckTime($"plugin : {plugin.ClassID}@{plugin.InstanceID} SetFocus : {focusedVpObj}"))
            {
                switch (focusedVpObj)
                {
                    case "default":
                        plugin.OnFocused(notifyEvent);
                        break;
                    case "none":
                        plugin.OnUnfocused(false, notifyEvent);
                        break;
                    case "selected":
                        plugin.OnUnfocused(true, notifyEvent);
                        break;
                    default:
                        FSLogger.ErrorC("Please Check the focusedVpObj.");
                        break;
                }
            }
        }
    }
}
