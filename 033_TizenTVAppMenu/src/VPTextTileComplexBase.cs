/*
 * View plugin tile built on a TextTileComplex whose main text is the tile title. CreateView
 * creates the tile, fixes its font, lets subclasses configure the slider through
 * SetSliderProperty, turns off tap and long press, and adds the tile to MyFluxView. UpdateView
 * refreshes the title and, for accessibility plugins, shows a dot in the main image slot when the
 * tile's GroupID is 1. Focus, enable, disable, hover and layout calls are forwarded to the tile.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.App.Menu
{
    internal class VPTextTileComplexBase : SettingViewPluginTileBase
    {
        protected TextTileComplex textTileComplex;

        /// <summary>
        /// When set by a subclass, UpdateView runs the dot logic and DestroyView disposes the dot.
        /// </summary>
        protected bool AccessibilityViewPlugin;
        /// <summary>
        /// Holds the last applied dot visibility. It starts false, so a first request to hide the
        /// dot only logs.
        /// </summary>
        protected bool AccessibilityDotVisible;
        TextBox AccessibilityDotTextBox;

        protected override void CreateView()
        {
            FSLogger.InfoC("CreateView start");
            textTileComplex = new TextTileComplex("C_TextTileComplex_01", true)
            {
                Name = "TextTileComplex",
                UnitSize = new FLUX.UnitSize(TileViewModel.UIJson.Width, TileViewModel.UIJson.Height),
                DefaultFocusMotionEnabled = false
            };

            if (textTileComplex.GetElement("MainText") is TextBox mainText)
            {
                mainText.TextEnlargeEnabled = false;
                FontUtil.SetProperty(mainText, FontUtil.FontType.MainTextTile, TileViewModel.MenuID);
            }

            // Runs after the main text setup and before the tile is added to MyFluxView. The base
            // version is empty, so tiles that do not override it get no slider settings.
            SetSliderProperty();

            textTileComplex.DisableTap();
            textTileComplex.DisableTouchLongPress();
            textTileComplex.UpdateStateProperty(StateUtility.Focused, "Scale", new global::Tizen.NUI.Vector3(TileViewModel.UIJson.focusScale, TileViewModel.UIJson.focusScale, 1.0f));
            MyFluxView.Add(textTileComplex);
            FSLogger.InfoC("CreateView end");
        }

        protected virtual void SetSliderProperty()
        { }

        protected override void UpdateView()
        {
            if (AccessibilityViewPlugin)
            {
                SetAccessibilityDotVisible(TileViewModel.UIJson.GroupID == 1);
            }
            textTileComplex.UpdateMainText(TileViewModel.UIJson.Title);
        }

        protected override void DestroyView()
        {
            if (AccessibilityViewPlugin && AccessibilityDotTextBox != null)
            {
                EraseUtil.DisposeAndEraseComponent(ref AccessibilityDotTextBox);
            }
            EraseUtil.DisposeAndEraseComponent(ref textTileComplex);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);

            this.textTileComplex.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);

            this.textTileComplex.KillFocus();
        }

        public override void UpdateLayout()
        {
            textTileComplex.UpdateLayout();
            base.UpdateLayout();
        }

        protected override void Enable()
        {
            textTileComplex.Disabled = false;
        }

        protected override void Disable()
        {
            textTileComplex.Disabled = true;
        }

        /// <summary>
        /// Unlike the icon and double-line tiles, which ignore hover, this one passes the value to
        /// the tile's Hover input.
        /// </summary>
        public override bool EnableHover
        {
            set
            {
                textTileComplex.InputEnabler["Hover"] = value;
            }
        }

        /// <summary>
        /// Creates the dot lazily. The first request to show it makes the main image visible at 5
        /// by 6 units, puts a centered single-character TextBox inside it and lays it out. Later
        /// requests only toggle ImageBoxVisibility, and hiding never disposes the text box. For
        /// example, GroupID 1 shows the dot, a later GroupID of 2 hides the image box, and a return
        /// to 1 shows it again without building a new one.
        /// </summary>
        private void SetAccessibilityDotVisible(bool visible)
        {
            if (AccessibilityDotVisible == visible)
            {
                FSLogger.InfoC("pointTextBoxVisible already %s1", s1: AccessibilityDotVisible.ToString());
                return;
            }
            AccessibilityDotVisible = visible;
            if (AccessibilityDotVisible)
            {
                if (!(AccessibilityDotTextBox != null))
                {
                    textTileComplex.ImageBoxVisibility = true;
                    if (textTileComplex.GetElement("MainImage") is ImageBox mainImage)
                    {
                        mainImage.UnitSize = new FLUX.UnitSize(5, 6);
                        mainImage.EnablePropagateState = true;
                        AccessibilityDotTextBox = new TextBox("C_TextBoxSingleLine_01")
                        {
                            Name = "AccessibilityDot",
                            UnitSize = new FLUX.UnitSize(5, 6),
                            Text = "·",
                            PointSize = FLUX.Component.Constant.T28,
                            VerticalAlign = VerticalAlignment.Center,
                            HorizontalAlign = HorizontalAlignment.Center,
                        };

                        mainImage.Add(AccessibilityDotTextBox);
                        mainImage.UpdateLayout();
                    }
                }
                else
                {
                    textTileComplex.ImageBoxVisibility = true;
                }
            }
            else
            {
                textTileComplex.ImageBoxVisibility = false;
            }
        }
    }
}
