/*
 * Shows a folder path as a row of name text widgets separated by arrow images inside a linear
 * layout, and hides leading entries behind a "..." widget when the row would overflow. Entries are
 * pushed and popped through EventMediator events registered in RenderView, which must run first
 * because it builds titleView inside the parent. addPath, deletePath and clearAllPath share the
 * path list, two index-aligned widget and width lists, a running width cursor and a count of
 * hidden leading widgets. RotateChanged rebuilds the whole row against the new screen width.
 */
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using View = Tizen.NUI.BaseComponents.View;
using VerticalAlignment = Tizen.NUI.VerticalAlignment;

namespace Tizen.TV.Service.MyContents
{
    public class MCFolderPathView : FluxView
    {
        /// <summary>
        /// Created in addPath when the second entry arrives and added to titleView right after the
        /// first name, so it sits between that name and the first arrow; it is kept out of the
        /// widget and width lists.
        /// </summary>
        private View g_ellipsizeWidget = null;
        /// <summary>
        /// Path names in push order; index 0 is the root entry.
        /// </summary>
        private List<string> g_folderPathArray = new List<string>();

        /// <summary>
        /// Width charged to each widget, index-aligned with g_allWidgetList: even indices hold name
        /// widths capped at MAX_WIDTH, odd indices hold IMAG_WIDTH for arrows.
        /// </summary>
        private List<int> g_allWidgetWidthList = new List<int>();
        private List<View> g_allWidgetList = new List<View>();

        //general constraint
        private int MAX_WIDTH = 100; //file and folder name is limited to 100px
        /// <summary>
        /// Running sum of the widths of visible widgets, plus the ellipsis width while it is shown;
        /// it is compared against maxwidth - LEFT_GAP to detect overflow.
        /// </summary>
        private int g_nextWidgetPos = 0;
        private int LEFT_GAP = 10;
        private int IMAG_WIDTH = 5;
        private int ARROW_WIDTH = 3;
        /// <summary>
        /// One arrow plus one name make up each entry after the root, so hidden and restored
        /// widgets move in steps of this size.
        /// </summary>
        private int MUM2 = 2;
        /// <summary>
        /// Number of leading widgets in g_allWidgetList that are hidden; addPath keeps it odd once
        /// nonzero so the visible row resumes with an arrow after the ellipsis.
        /// </summary>
        private int g_hideWidgetCount = 0;
        /// <summary>
        /// Measured once, when the ellipsis is created.
        /// </summary>
        private int ellipsizeTxtW;
        private Layout titleView;
        private Layout parentView;
        /// <summary>
        /// Available row width, taken from the screen width in RenderView and again on rotation.
        /// </summary>
        private int maxwidth;

        /// <summary>
        /// The parent must be set before RenderView, since CreateBGView adds the row to it.
        /// </summary>
        public MCFolderPathView(Layout parent = null)
        {
            parentView = parent;
        }

        /// <summary>
        /// Must precede every other call: it creates titleView, which each add, remove and show
        /// step uses.
        /// </summary>
        public void RenderView()
        {
            //add all event deal
            EventMediator.On("EventTypeAddFolderPath", onAddFolderPath);
            EventMediator.On("EventTypeDelFolderPath", onDeleteFolderPath);

            EventMediator.On("RotationChanged", RotateChanged);
            CreateBGView();
            maxwidth = MCOSDDefines.Multi_SCREEN_W;
        }

        public void ResetAllPath()
        {
            MCLogger.E("to clear all folder path, creat new path");
            clearAllPath();
            // The device name becomes the root entry, which deletePath never removes.
            addPath(MCLaunchParamters.GetInstance().DeviceName);
            parentView.UpdateLayout();
        }

        public void onAddFolderPath(object o)
        {
            // The event payload must be a string; any other type makes this cast throw.
            var subFolderPath = (string)o;
            MCLogger.E("text : " + subFolderPath);
            addPath(subFolderPath);
        }

        public void onDeleteFolderPath(object o)
        {
            deletePath();
        }

        /// <summary>
        /// The paths are copied first because clearAllPath empties g_folderPathArray and addPath
        /// appends to it again; re-adding each one redoes the overflow decisions with the new
        /// width.
        /// </summary>
        public void RotateChanged(object o)
        {
            maxwidth = MCOSDDefines.Multi_SCREEN_W;
            MCLogger.E($"maxwidth change to = [{maxwidth}]");

            var tfolderPathArray = new List<string> { };
            foreach (var itrVal in g_folderPathArray)
            {
                tfolderPathArray.Add(itrVal);
            }
            clearAllPath();
            MCLogger.E($"folder path list addPath tfolderPathArray.Count: [{tfolderPathArray.Count}]");
            foreach (var itrVal in tfolderPathArray)
            {
                var path = itrVal;
                addPath(path);
            }
        }

        public void ShowView()
        {
            titleView.Show();
            Show();
        }

        /// <summary>
        /// Only the row is hidden; ShowView shows both the row and this view.
        /// </summary>
        public void HideView()
        {
            MCLogger.E("HideView!");
            titleView.Hide();
        }

        public void AddView()
        {
            parentView.Add(titleView);
            MCCommonFunction.UpdateLayout(parentView);
        }

        public void RemoveView()
        {
            parentView.Remove(titleView);
            MCCommonFunction.UpdateLayout(parentView);
        }

        /// <summary>
        /// Hides the base DestroyView; once titleView is disposed it cannot be shown or re-added.
        /// </summary>
        public new void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            clearAllPath();
            titleView.Dispose();
        }

        // Internal methods

        private View createImage()
        {
            // Picks the left-pointing arrow when IsReversed is set; adding to titleView at once
            // makes layout order match creation order.
            var image = new ImageBox(MCResourceController.GetMyContentsResourcePath(MCGlobal.GetInstance().IsReversed ? "player_arrow_l.png" : "player_arrow_r.png"));
            image.UnitSize = new UnitSize((int)ARROW_WIDTH, (int)ARROW_WIDTH);
            titleView.Add(image);
            return image;
        }

        private View createTextWidget(int txtWidth, string txt)
        {
            // The width is fixed to the given value, so a longer name stays within it on a single
            // line.
            var text = new TextBox("C_TextBoxSingleLine_01");
            text.Text = txt;
            text.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            text.UnitSizeWidth = txtWidth;
            text.PointSize = Constant.T28;
            text.MultiLine = false;
            text.ThemeTextColorPreset = "CP_Info1100";
            text.VerticalAlign = VerticalAlignment.Center;
            titleView.Add(text);
            return text;
        }

        // class methods
        private void addPath(string text)
        {
            MCLogger.E("folder path list addPath: " + text);

            g_folderPathArray.Add(text);
            MCLogger.E($"path count = [{g_folderPathArray.Count}]");

            // The first entry is placed at the start with nothing hidden; a null first entry is
            // recorded but gets no widget.
            if (g_folderPathArray.Count == 1 && null != text)
            {
                int w = MCUtility.GetInstance().GetTextWidth(text, Constant.T28);
                MCLogger.E($"addPath, width: [{w}]");

                if (w > MAX_WIDTH)
                    w = MAX_WIDTH;

                g_nextWidgetPos = 0;

                var TWidget = createTextWidget(w, text);
                g_allWidgetWidthList.Add(w);
                g_allWidgetList.Add(TWidget);

                g_nextWidgetPos += w;
            }
            else if (g_folderPathArray.Count >= MUM2)
            {
                if (g_ellipsizeWidget == null)
                {
                    MCLogger.E("addPath g_ellipsizeWidget create:");
                    ellipsizeTxtW = MCUtility.GetInstance().GetTextWidth("...", Constant.T28);
                    g_ellipsizeWidget = createTextWidget(ellipsizeTxtW, "...");
                    g_ellipsizeWidget.Hide();
                }

                MCLogger.E($"addPath length >=2 g_next Image WidgetPos: [{g_nextWidgetPos}]");
                var w = MCUtility.GetInstance().GetTextWidth(text, Constant.T28);
                if (w > MAX_WIDTH)
                    w = MAX_WIDTH;

                // Worked example with maxwidth 300 and a 20 px ellipsis: two 100 px names give
                // cursor 205; a third needs 205 + 100 + 5 = 310 ≥ 290, so the ellipsis shows
                // (225), widget 0 hides (125, and 125 + 5 + 100 < 290 stops the loop), and after
                // the new arrow and name the cursor is 230.
                if (g_nextWidgetPos + w + IMAG_WIDTH >= maxwidth - LEFT_GAP)
                {
                    // The ellipsis width is added to the cursor only once, when it first appears.
                    if (!g_ellipsizeWidget.Visibility)
                    {
                        MCLogger.E("addPath show g_ellipsizeWidget ");
                        g_ellipsizeWidget.Show();
                        g_nextWidgetPos = g_nextWidgetPos + ellipsizeTxtW;
                        MCLogger.E($"after adjust g_nextWidgetPos : [{g_nextWidgetPos}]");
                    }

                    MCLogger.E($"before find  g_hideWidgetCount: [{g_hideWidgetCount}]");
                    MCLogger.E($"before find  g_allWidgetWidthList.length: [{g_allWidgetWidthList.Count}]");
                    // Hides widgets from the current boundary onward, subtracting each width,
                    // until the new arrow and name fit; if none fit, every existing widget is
                    // hidden.
                    for (int i = g_hideWidgetCount; i < g_allWidgetWidthList.Count; i++)
                    {
                        g_hideWidgetCount++;
                        MCLogger.E($"g_hideWidgetCount : [{g_hideWidgetCount}]");
                        g_nextWidgetPos = g_nextWidgetPos - g_allWidgetWidthList[i];
                        if (g_nextWidgetPos + IMAG_WIDTH + w < maxwidth - LEFT_GAP)
                            break;
                    }
                    // An even count would leave a name directly after "..."; hiding that name too
                    // makes the row resume with its following arrow.
                    if (g_hideWidgetCount % 2 == 0)
                    {
                        g_hideWidgetCount++;
                        g_nextWidgetPos -= g_allWidgetWidthList[g_hideWidgetCount - 1];
                    }

                    // This pass only hides; widgets past the boundary keep whatever visibility
                    // they had.
                    for (int j = 0; j < g_allWidgetList.Count; j++)
                    {
                        var subWidget = g_allWidgetList[j];
                        if (j < g_hideWidgetCount)
                            subWidget.Hide();
                    }
                }

                MCLogger.E($"after adjust g_nextWidgetPos : [{g_nextWidgetPos}]");
                // The arrow always precedes the new name, and both go to the end of the row and of
                // the two lists.
                g_allWidgetList.Add(createImage());
                g_allWidgetWidthList.Add(IMAG_WIDTH);

                var TWidget = createTextWidget(w, text);
                g_allWidgetList.Add(TWidget);

                g_nextWidgetPos = g_nextWidgetPos + w + IMAG_WIDTH;
                g_allWidgetWidthList.Add(w);
                MCLogger.E($"after adjust g_nextWidgetPos last : [{g_nextWidgetPos}]");
            }
            MCCommonFunction.UpdateLayout(titleView);
        }

        private void CreateBGView()
        {
            // top area done
            titleView = new Layout(LayoutTypes.Linear);
            titleView.Name = "titleView";
            titleView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            titleView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            titleView.LayoutParam.Align = Aligns.CenterVertical;
            titleView.LayoutParam.Padding.Left = MCOSDDefines.COMPONENT_PADDING;
            parentView.Add(titleView);
        }

        /// <summary>
        /// The ellipsis is removed first, then the widgets from the end backward so RemoveAt never
        /// shifts the indices still to visit; the cursor and hidden count restart at zero.
        /// </summary>
        public void clearAllPath()
        {
            MCLogger.E($"Clear all path, path count: [{g_folderPathArray.Count}]");
            if (null != g_ellipsizeWidget)
            {
                titleView.Remove(g_ellipsizeWidget);
                g_ellipsizeWidget.Hide();
                g_ellipsizeWidget.Dispose();
                g_ellipsizeWidget = null;
            }

            g_allWidgetWidthList.Clear();
            g_nextWidgetPos = 0;
            g_folderPathArray.Clear();
            g_hideWidgetCount = 0;

            var tAllcount = g_allWidgetList.Count;
            for (int i = tAllcount - 1; i >= 0; i--)
            {
                var TWidget = g_allWidgetList[i];
                g_allWidgetList.RemoveAt(i);
                titleView.Remove(TWidget);
                TWidget.Hide();
                TWidget.Dispose();
                TWidget = null;
            }
            g_allWidgetList.Clear();
        }

        private void deletePath()
        {
            MCLogger.E("deletePath");

            var folderCount = g_folderPathArray.Count;
            MCLogger.E($"deletePath folderCount: [{folderCount}]");
            MCLogger.E($"deletePath g_nextWidgetPos: [{g_nextWidgetPos}]");

            // With only the root entry or none, nothing is removed.
            if (folderCount >= 2)
            {
                //remove last View
                var WMenuItemLast = g_allWidgetList[g_allWidgetList.Count - 1];
                // The last widget is always the newest name and the one before it its arrow, so
                // these two pops undo one addPath along with its cursor advance.
                g_allWidgetList.RemoveAt(g_allWidgetList.Count - 1);
                MCLogger.E("deletePath g_WidgetStack last widget folder name: [" + WMenuItemLast.Name + "]");

                titleView.Remove(WMenuItemLast);
                WMenuItemLast.Hide();
                WMenuItemLast.Dispose();
                WMenuItemLast = null;

                g_nextWidgetPos = g_nextWidgetPos - g_allWidgetWidthList[g_allWidgetWidthList.Count - 1];
                MCLogger.E($"deletePath g_widgetWidth folder name Width: [{g_allWidgetWidthList[g_allWidgetWidthList.Count - 1]}]");
                g_allWidgetWidthList.RemoveAt(g_allWidgetWidthList.Count - 1);

                //remove last Image
                WMenuItemLast = g_allWidgetList[g_allWidgetList.Count - 1];
                g_allWidgetList.RemoveAt(g_allWidgetList.Count - 1);
                titleView.Remove(WMenuItemLast);
                WMenuItemLast.Hide();
                WMenuItemLast.Dispose();
                WMenuItemLast = null;

                g_nextWidgetPos = g_nextWidgetPos - g_allWidgetWidthList[g_allWidgetWidthList.Count - 1];
                MCLogger.E($"deletePath g_widgetWidth image Width: [{g_allWidgetWidthList[g_allWidgetWidthList.Count - 1]}]");
                g_allWidgetWidthList.RemoveAt(g_allWidgetWidthList.Count - 1);

                g_folderPathArray.RemoveAt(g_folderPathArray.Count - 1);

                bool bflag = false;
                // Re-shows hidden entries from the boundary backward while they fit, one arrow and
                // name pair at a time, then the root name once only it remains hidden; bflag stops
                // the loop when something does not fit.
                while (g_hideWidgetCount > 0 && !bflag)
                {
                    if (g_hideWidgetCount >= MUM2)
                    {
                        //Show new folder and image
                        for (int i = g_hideWidgetCount - 1; i > 0; i -= MUM2)
                        {
                            // With the count odd, index i is a name and i - 1 its arrow, so the
                            // pair at the boundary is tested and restored together. Example: with
                            // count 3, i = 2 checks the name at 2 and on success adds widths 1 and
                            // 2 and drops the count to 1.
                            var wNew = g_allWidgetWidthList[i];
                            if (g_nextWidgetPos + IMAG_WIDTH + wNew > maxwidth - LEFT_GAP)
                            {
                                MCLogger.E("No enough space");
                                bflag = true;
                                break;
                            }
                            else
                            {
                                g_nextWidgetPos = g_nextWidgetPos + g_allWidgetWidthList[i - 1] + g_allWidgetWidthList[i];
                                g_hideWidgetCount -= 2;
                                if (g_hideWidgetCount <= 1)
                                    break;
                            }
                        }
                    }
                    else //g_hideWidgetCount == 1
                    {
                        MCLogger.E($"g_hideWidgetCount == 1! g_nextWidgetPos: [{g_nextWidgetPos}]");

                        // Index 0 is the root name, which has no arrow before it, so only its own
                        // width is tested.
                        var wNew = g_allWidgetWidthList[0];
                        MCLogger.E($"text width w: [{wNew}]");

                        if (g_nextWidgetPos + wNew > maxwidth - LEFT_GAP)
                        {
                            bflag = true;
                            break;
                        }
                        else
                        {
                            g_nextWidgetPos = g_nextWidgetPos + g_allWidgetWidthList[0];
                            g_hideWidgetCount--;
                            MCLogger.E($"deletePath after g_nextWidgetPos: [{g_nextWidgetPos}]");
                        }
                    }
                }

                // When nothing is hidden, the ellipsis disappears. Its width is subtracted
                // from the cursor here when it was shown.
                if (g_hideWidgetCount == 0)
                {
                    MCLogger.E("deletePath g_ellipsizeWidget hide");
                    if (g_ellipsizeWidget != null)
                    {
                        if (g_ellipsizeWidget.Visibility)
                            g_nextWidgetPos -= ellipsizeTxtW;
                        g_ellipsizeWidget.Hide();
                    }
                }

                MCLogger.E($"deletePath after g_allWidgetList.Count: [{g_allWidgetList.Count}]");
                // Shows every widget from the new boundary on; widgets below it stay hidden.
                for (int i = g_hideWidgetCount; i < g_allWidgetList.Count; i++)
                {
                    MCLogger.E($"deletePath show widget j: [{i}]");

                    WMenuItemLast = g_allWidgetList[i];
                    WMenuItemLast.Show();
                }
                MCCommonFunction.UpdateLayout(titleView);
                MCLogger.E("deletePath update widget");
            }
            MCLogger.E($"deletePath after delete folderCount: [{g_folderPathArray.Count}]");
            MCLogger.E($"deletePath after delete g_nextWidgetPos: [{g_nextWidgetPos}]");
        }
    }
}
