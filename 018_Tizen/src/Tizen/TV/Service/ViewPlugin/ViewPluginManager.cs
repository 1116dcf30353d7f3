/*
 * Resolves class IDs against the vvm table to build plug-in instances, attaches them to a parent
 * view and a parent plug-in, and forwards lifecycle, focus, hover and selection calls down the
 * plug-in tree. Both Create overloads read the plug-in type from the entity's UI JSON, call
 * Instance to run the registered factory, then size or scale the view that hosts the plug-in.
 * Destroy, Show and Hide recurse into Child before acting on the node itself. Instance and
 * Verification lock vvm.hashs while they read it, and the finalizer detaches the package handlers
 * that Init attached.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using System.Globalization;
using static Tizen.NUI.BaseComponents.View;
using System.IO;
using Tizen.TV.Dotnet;
using System.Text.Json;
using Tizen.Applications;
using Tizen.TV.System.SysEvent;

namespace Tizen.TV.Service.ViewPlugin
{
    public sealed partial class ViewPluginManager : Singleton<ViewPluginManager>
    {
        /// <summary>
        /// Target for System.Text.Json in the FluxView Create overload; only the JSON property
        /// "type" is read, and the default case-sensitive matching requires that exact lowercase
        /// name.
        /// </summary>
        class UIData
        {
            public string type { get; set;}
        }

        // Key : ClassID
        ViewPluginVersionManager vvm = new ViewPluginVersionManager();
        /// <summary>
        /// Persisted copy of vvm, used while loading to detect plug-in version changes.
        /// </summary>
        ViewPluginManagerCache vpCache = new ViewPluginManagerCache();

        /// <summary>
        /// Stays null until Init assigns it; a null list blocks no package.
        /// </summary>
        List<string> vpBlockList = null;

        /// <summary>
        /// Preset keys already passed to PresetManager; checking this set keeps each key from being
        /// registered twice.
        /// </summary>
        private HashSet<string> registeredPreset = new HashSet<string>();

        /// <summary>
        /// The constructor is private; the single instance comes from
        /// Singleton&lt;ViewPluginManager&gt;.GetInstance.
        /// </summary>
        private ViewPluginManager()
        {

        }
        /// <summary>
        /// Removes the package progress handlers that Init attached.
        /// </summary>
        ~ViewPluginManager()
        {
            PackageManager.InstallProgressChanged -= packageEventHandler;
            PackageManager.UpdateProgressChanged -= packageEventHandler;

            packageEventHandler = null;
        }

        /// <summary>
        /// Returns null for an empty classId, an unregistered classId, a missing factory, or a
        /// factory that throws (the exception is logged); otherwise returns whatever the factory
        /// builds.
        /// </summary>
        public ViewPluginBase Instance(ViewPluginBase parent, string classId, string instanceId)
        {
            using var checkTime = new CheckTime($"ClassID:{classId}, InstanceID:{instanceId}");

            ViewPluginBase plugin = null;

            if (string.IsNullOrEmpty(classId) == true)
            {
                FSLogger.DebugC("ClassID is Null");
                return null;
            }
            try
            {
                DelegateFork invokeFunc = null;
                lock (vvm.hashs)
                {
                    if (vvm.hashs.ContainsKey(classId) == false)
                    {
                        FSLogger.DebugC("Can't find the key Extension class: %s1, CNT: %d1", classId, vvm.hashs.Count);
                        return null;
                    }

                    invokeFunc = vvm.Data(classId);

                    if (invokeFunc == null)
                    {
                        FSLogger.DebugC("Can't find the key Component class ");
                        return null;
                    }
                }

                // The factory runs after the lock is released, so vvm.hashs is not locked while
                // the plug-in is being constructed.
                plugin = invokeFunc(parent, instanceId);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return plugin;
        }
        /// <summary>
        /// Returns firstSize / sceondSize, or 1 when either is zero, which avoids dividing by zero.
        /// Example: (1080, 540) gives 2.
        /// </summary>
        private float GetScale(float firstSize, float sceondSize)
        {
            if (firstSize == 0 || sceondSize == 0)
            {
                return 1;
            }

            return (firstSize / sceondSize);
        }

        /// <summary>
        /// Builds a centered child view. When "isLogicObject" is "true" it copies the parent's
        /// size; otherwise it is placed by the "position" value as fractions of the parent through
        /// ParsePosition.
        /// </summary>
        private View CreateView(View pView, string json)
        {
            View myView = new View();
            myView.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            myView.PivotPoint = Tizen.NUI.PivotPoint.Center;
            myView.PositionUsesPivotPoint = true;

            using var jsonMap = new JsonMap();
            jsonMap.Parse(json);
            if (jsonMap.CheckValueStr(jsonMap.GetNode("isLogicObject"), "true"))
            {
                FSLogger.DebugC("isLogicObject true");
                myView.Size2D = pView.Size2D;
            }
            else
            {
                FSLogger.DebugC("isLogicObject false");
                ParsePosition(pView, myView, jsonMap.GetValueStr(jsonMap.GetNode("position")));
            }

            return myView;
        }

        private FluxView CreateView()
        {
            FluxView fluxView = new FluxView();
            fluxView.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            fluxView.PivotPoint = Tizen.NUI.PivotPoint.Center;
            fluxView.PositionUsesPivotPoint = true;

            return fluxView;
        }

        /// <summary>
        /// Returns true only when classId is a key in the table; unlike Instance, it does not check
        /// that the stored factory is non-null.
        /// </summary>
        public bool Verification(string classId)
        {
            if (string.IsNullOrEmpty(classId))
            {
                FSLogger.DebugC("Can't find the key, classId is null");
                return false;
            }

            using var checkTime = new CheckTime();

            try
            {
                lock (vvm.hashs)
                {
                    if (vvm.hashs.ContainsKey(classId) == false)
                    {
                        FSLogger.DebugC("Can't find the key Extension class: %s1, CNT: %d1", classId, vvm.hashs.Count);
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return false;
        }

        //Basic Create API
        public ViewPluginBase Create(ViewPluginBase parent, Entity entity, FluxView parentView, int parentHeight = 0, bool portraitMode = false)
        {
            // FluxView overload: the type comes from deserializing UIJson into UIData, and the
            // plug-in is created directly inside parentView. It returns null when entity is null,
            // when UIJson is blank, or when no plug-in resolves for the type.
            if (entity == null)
            {
                FSLogger.Exception(new Exception("Entity should not be null!"));
                return null;
            }

            using var checkTime = new CheckTime();

            FSLogger.DebugC("ClassID: %s1 ID: %s2 InstanceID: %s3", entity.ClassID, entity.ID, entity.InstanceID);
            if (string.IsNullOrWhiteSpace(entity.CurrentElement?.UIJson) == false)
            {
                UIData ud = JsonSerializer.Deserialize<UIData>(entity.CurrentElement.UIJson);
                // A JSON null gives a null ud, so the type is null and Instance returns null for
                // it.
                var vp = Singleton<ViewPluginManager>.GetInstance().Instance(parent, ud?.type, entity.InstanceID);
                if (vp != null)
                {
                    FSLogger.DebugC("ViewPlugin != null");
                    // The unit size is captured before vp.Create so the scale compares sizes from
                    // before and after creation. Example: height 540 before and 1080 after gives
                    // GetScale(540, 1080) = 0.5.
                    UnitSize parentViewUnitSize = parentView.UnitSize;
                    CheckPresetRegistered(vp);

                    // Only when a height is supplied and the view is unsized; the width is set to
                    // 0, and the plug-in's height is taken from parentHeight.
                    if (0 != parentHeight && (parentViewUnitSize.Width == 0 || parentViewUnitSize.Height == 0))
                    {
                        // "Parent Height" is related to the plugin's absolute height.
                        parentView.UnitSize = new UnitSize(0, parentHeight);
                    }

                    vp.ParentHeight = parentHeight;
                    vp.PortraitMode = portraitMode;
                    vp.Create(parentView, entity);

                    if (parent != null)
                    {
                        parent.Child.Add(vp);
                    }

                    // Tests the size captured before Create: an unsized view is not scaled, and
                    // only the size that Create produced is logged.
                    if (parentViewUnitSize.Width == 0 || parentViewUnitSize.Height == 0)
                    {
                        FSLogger.DebugC("parentViewSize = %d1X%d2", parentView.UnitSizeWidth, parentView.UnitSizeHeight);
                    }
                    else
                    {
                        var scale = GetScale(parentViewUnitSize.Height, parentView.UnitSizeHeight);

                        FSLogger.DebugC("ViewPlugin Resize scale : %f1!!!", scale);
                        parentView.Scale = new Vector3(1.0f * scale, 1.0f * scale, 1);
                    }

                    return vp;
                }
                else
                {
                    FSLogger.ErrorC("Viewplugin is null");
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// View overload: the type is read with JsonMap, the plug-in is created inside a new
        /// centered child view, and that child is added to parentView once it has been sized or
        /// scaled.
        /// </summary>
        public ViewPluginBase Create(ViewPluginBase parent, Entity entity, View parentView)
        {
            if (entity == null)
            {
                FSLogger.Exception(new Exception("Entity should not be null!"));
                return null;
            }

            using var checkTime = new CheckTime("Create");

            FSLogger.DebugC("ClassID: %s1 ID: %s2 InstanceID: %s3", entity.ClassID, entity.ID, entity.InstanceID);
            if (string.IsNullOrWhiteSpace(entity.CurrentElement?.UIJson) == false)
            {
                string type;
                using (var jsonMap = new JsonMap())
                {
                    jsonMap.Parse(entity.CurrentElement.UIJson);
                    type = jsonMap.GetValueStr(jsonMap.GetNode("type"));
                }

                    var vp = Singleton<ViewPluginManager>.GetInstance().Instance(parent, type, entity.InstanceID);
                if (vp != null)
                {
                    FSLogger.DebugC("ViewPlugin != null");

                    View myView = CreateView(parentView, entity.CurrentElement.UIJson);

                    vp.Create(myView, entity);

                    if (parent != null)
                    {
                        parent.Child.Add(vp);
                    }

                    // An unsized parent takes the child's size. Otherwise the child is scaled by
                    // parent height over child height; for example, 720 / 360 gives a scale of 2.
                    if (parentView.Size.Width == 0 || parentView.Size.Height == 0)
                    {
                        FSLogger.DebugC("parentViewSize == myViewSize");

                        parentView.Size2D = myView.Size2D;
                    }
                    else
                    {
                        var scale = GetScale(parentView.Size.Height, myView.Size.Height);

                        FSLogger.DebugC("ViewPlugin Resize scale : %f1!!!", scale);
                        myView.Scale = new Vector3(1.0f * scale, 1.0f * scale, 1);
                    }

                    // The child is attached only after its size or scale has been settled.
                    parentView.Add(myView);

                    return vp;
                }
                else
                {
                    FSLogger.ErrorC("Viewplugin is null");
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true whenever curr is non-null, even when a blank UIJson means curr.Update is
        /// not called.
        /// </summary>
        public bool Update(ViewPluginBase root, ViewPluginBase curr, Entity entity, bool portraitMode = false)
        {
            using var checkTime = new CheckTime($"Update {curr?.ClassID} / {curr?.InstanceID}");

            if (curr != null)
            {
                curr.PortraitMode = portraitMode;
                if (string.IsNullOrWhiteSpace(entity?.CurrentElement?.UIJson) == false)
                {
                    curr.Update(entity);
                }
                return true;
            }

            return false;
        }

        public void Destroy(ViewPluginBase plugin)
        {
            // Children are destroyed first, recursively, and the node itself last.
            using var checkTime = new CheckTime($"Destroy {plugin.ClassID} / {plugin.InstanceID}");

            foreach (ViewPluginBase vp in plugin.Child)
            {
                ViewPluginManager.GetInstance().Destroy(vp);
            }

            plugin.Destroy();
        }

        public void Show(ViewPluginBase plugin)
        {
            // Children are shown first, recursively, then the node itself.
            using var checkTime = new CheckTime($"Show {plugin.ClassID} / {plugin.InstanceID}");

            foreach (ViewPluginBase vp in plugin.Child)
            {
                ViewPluginManager.GetInstance().Show(vp);
            }

            plugin.Show();
        }

        public void Hide(ViewPluginBase plugin)
        {
            // Children are hidden first, recursively, then the node itself.
            using var checkTime = new CheckTime($"Hide {plugin.ClassID} / {plugin.InstanceID}");

            foreach (ViewPluginBase vp in plugin.Child)
            {
                ViewPluginManager.GetInstance().Hide(vp);
            }

            plugin.Hide();
        }

        public void SetFocus(ViewPluginBase plugin, string focusedVpObj, bool notifyEvent = true)
        {
            if (plugin == null)
            {
                FSLogger.ErrorC("Viewplugin is null");
            }
            else
            {
                using var checkTime = new CheckTime($"plugin : {plugin.ClassID}@{plugin.InstanceID} SetFocus : {focusedVpObj}");

                // The match is case-sensitive: "default" focuses the plug-in, "none" unfocuses it
                // without selection, "selected" unfocuses it with the selected flag set, and any
                // other value is only logged.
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

        public void SetHover(ViewPluginBase plugin, object source, HoverEventArgs e)
        {
            if (plugin == null)
            {
                FSLogger.ErrorC("Viewplugin is null");
            }
            else
            {
                using var checkTime = new CheckTime($"plugin : {plugin.ClassID}@{plugin.InstanceID} SetHover");
                plugin.OnHovered(source, e);
            }
        }

        public void OnSelected(ViewPluginBase plugin)
        {
            if (plugin == null)
            {
                FSLogger.ErrorC("Viewplugin is null");
            }
            else
            {
                FSLogger.DebugC("SelectViewplugin");
                plugin.OnSelected();
            }
        }

        /// <summary>
        /// Follows the FocusedChild chain from plugin. It returns the last node if that node
        /// reports Focused, and null if it does not or if some FocusedChild is not listed in its
        /// parent's Child. Example: with root→A→B, where B has no focused child and is focused, the
        /// result is B.
        /// </summary>
        public ViewPluginBase GetFocus(ViewPluginBase plugin)
        {
            FSLogger.DebugC("GetViewPluginFocus");
            if (plugin == null)
            {
                FSLogger.ErrorC("Plugin Null check");
                return null;
            }

            ViewPluginBase cur = plugin;

            while (true)
            {
                if (cur.FocusedChild == null)
                {
                    return cur.Focused ? cur : null;
                }

                if (cur.Child.Contains(cur.FocusedChild) == false)
                {
                    return null;
                }

                cur = cur.FocusedChild;
            }
        }

        /// <summary>
        /// posStr is "x,y,w,h" given as fractions of the parent's size; a blank value gives
        /// 0,0,1,1, which fills the parent. Example: "0.25,0.5,0.5,0.25" on a 1920x1080 parent
        /// gives position (480,540) and size (960,270).
        /// </summary>
        private void ParsePosition(View parent, View child, string posStr)
        {
            float px = 0.0f;
            float py = 0.0f;
            float pw = 0.0f;
            float ph = 0.0f;
            if (string.IsNullOrWhiteSpace(posStr))
            {
                px = py = 0.0f;
                pw = ph = 1.0f;
            }
            else
            {
                string[] pos = posStr.Split(',');

                // With fewer than four parts, the index error is caught and logged; values parsed
                // before it are kept and the rest stay 0. For example, "0.1,0.2" produces a 0x0
                // size.
                try
                {
                    px = float.Parse(pos[0], NumberStyles.Any, CultureInfo.InvariantCulture);
                    py = float.Parse(pos[1], NumberStyles.Any, CultureInfo.InvariantCulture);
                    pw = float.Parse(pos[2], NumberStyles.Any, CultureInfo.InvariantCulture);
                    ph = float.Parse(pos[3], NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            FSLogger.DebugC("pw=%f1, ph=%f2", parent.SizeWidth, parent.SizeHeight);
            FSLogger.DebugC("x=%f1, y=%f2, w=%f3, h=%f4", px, py, pw, ph);

            // The int casts truncate toward zero, so fractional pixels are dropped.
            child.Position2D = new Position2D((int)(parent.SizeWidth * px), (int)(parent.SizeHeight * py));
            child.Size2D = new Size2D((int)(parent.SizeWidth * pw), (int)(parent.SizeHeight * ph));
        }
    }
}
