/*
 * Holds the parts shared by the image tile presets. The constructor builds MainImage and a padded
 * box AdditionalArea but registers neither, so derived constructors place them and reserve named
 * slots by tree index. The check box, info tray and AdditionalInfo2 to 4 are built lazily on first
 * request. Each is added into AdditionalArea and registered at the index ElementName holds for its
 * name.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

using System;

using CheckBox = Tizen.TV.FLUX.Component.CheckBox;
using View = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.FLUX.Component
{
    public class ImageTilePreset : PresetBase
    {
        #region internal variable
        internal string CHECKBOX = "CheckBox";
        internal string INFOTRAY = "InfoTray";
        internal string ADDITIONALAREA = "AdditionalArea";

        internal ImageBox MainImage = null;

        internal TextTileBase MainInfo = null;
        internal Layout AdditionalArea = null;
        internal ComponentBase AdditionalInfo2 = null;
        internal ComponentBase AdditionalInfo3 = null;
        internal ComponentBase AdditionalInfo4 = null;
        /// <summary>
        /// Read only when AdditionalInfo3 or AdditionalInfo4 is built, so later changes do not move
        /// an existing element.
        /// </summary>
        internal Aligns AdditionalInfo3ItemAlign = Aligns.BottomLeft;
        internal Aligns AdditionalInfo4ItemAlign = Aligns.BottomRight;
        /// <summary>
        /// Read once by Initialize inside the base constructor, so changing these fields afterwards
        /// leaves AdditionalArea's padding alone. The overlay base edits Padding.Bottom directly
        /// for that reason.
        /// </summary>
        internal int AdditionalAreaPaddingLeft = 1;
        internal int AdditionalAreaPaddingRight = 1;
        internal int AdditionalAreaPaddingTop = 1;
        internal int AdditionalAreaPaddingBottom = 1;
        internal int AdditionalInfo1UnitHeight = 4;
        internal int AdditionalInfo3UnitHeight = 5;
        internal int AdditionalInfo4UnitHeight = 5;
        #endregion

        #region variable
        private CheckBox checkBox = null;
        private InfoTray infoTray = null;

        #endregion

        #region Constructor
        /// <summary>
        /// Field initializers run before this body, so Initialize sees padding 1 on each side.
        /// Derived constructors run afterwards and can rely on MainImage and AdditionalArea
        /// existing.
        /// </summary>
        public ImageTilePreset() : base()
        {
            FluxLogger.Info(" Start");
            ThemeBackgroundColorPreset = "CP_Plane220";
            Initialize();
            FluxLogger.Info(" End");
        }
        #endregion


        #region public method
        /// <summary>
        /// Stored in elements under name only: it is not added to AdditionalArea or assigned to
        /// infoTray, so the InfoTray getter still builds its own.
        /// </summary>
        public InfoTray CreateInfoTray(string name, string presetName)
        {
            FluxLogger.Info(" Start ");
            InfoTray infoTray = new InfoTray(presetName) { Name = name };
            elements[name] = infoTray;

            FluxLogger.Info(" End");
            return infoTray;
        }

        /// <summary>
        /// Applies one plane color to all six states, normal, selected and disabled with and
        /// without checked. Does nothing when the named element is not a UIPlate.
        /// </summary>
        public void UpdateUIPlatePlaneColorForNormalState(string treeName, Color planeColor)
        {
            if (elements[treeName] is UIPlate uiPlate)
            {
                FluxLogger.Info(" Start ");
                uiPlate.UpdateStateProperty(StateUtility.Normal, "BackgroundPlaneColor", planeColor);
                uiPlate.UpdateStateProperty(StateUtility.Selected, "BackgroundPlaneColor", planeColor);
                uiPlate.UpdateStateProperty(StateUtility.Disabled, "BackgroundPlaneColor", planeColor);
                uiPlate.UpdateStateProperty(StateUtility.NormalChecked, "BackgroundPlaneColor", planeColor);
                uiPlate.UpdateStateProperty(StateUtility.SelectedChecked, "BackgroundPlaneColor", planeColor);
                uiPlate.UpdateStateProperty(StateUtility.DisabledChecked, "BackgroundPlaneColor", planeColor);
                FluxLogger.Info(" End");

            }
        }

        /// <summary>
        /// The built check box is discarded; callers that need the instance use
        /// CreateCheckBoxInternal.
        /// </summary>
        public void CreateCheckBox(string name, string presetName = "C_CheckBox_01")
        {
            FluxLogger.Info(" Start ");

            CreateCheckBoxInternal(name, presetName);
            FluxLogger.Info(" End");
        }

        /// <summary>
        /// Builds MainInfo and registers it at treeIndex under the TextTile name, then returns it.
        /// </summary>
        public TextTileBase CreateTextTile(string treeIndex, string presetName, int height)
        {
            FluxLogger.Info(" Start ");
            CreateMainInfo(treeIndex, presetName, height);
            AddToElementTree(treeIndex, MainInfo, "TextTile");
            FluxLogger.Info(" End");
            return MainInfo;
        }
        #endregion



        #region internal method
        /// <summary>
        /// Stored only in elements by name, not placed in AdditionalArea or the tree, and not kept
        /// in the checkBox field.
        /// </summary>
        internal CheckBox CreateCheckBoxInternal(string name, string presetName = "C_CheckBox_01")
        {
            FluxLogger.Info(" Start ");

            var ret = new CheckBox(presetName, false) { Name = name };
            elements[name] = ret;

            FluxLogger.Info(" End");

            return ret;
        }



        /// <summary>
        /// Base teardown first, then every reference held here is cleared.
        /// </summary>
        internal override void Destroy()
        {
            base.Destroy();
            MainImage = null;
            MainInfo = null;
            AdditionalArea = null;
            AdditionalInfo2 = null;
            AdditionalInfo3 = null;
            AdditionalInfo4 = null;
            checkBox = null;
            infoTray = null;
        }

        /// <summary>
        /// Builds a 5 by 5 unit check box on first access and adds it to the element named by
        /// ADDITIONALAREA; the add is skipped when that lookup yields null. It is then registered
        /// at ElementName[CHECKBOX], which relies on a derived constructor having recorded that
        /// slot.
        /// </summary>
        internal CheckBox CheckBox
        {
            get
            {
                if (checkBox == null)
                {
                    FluxLogger.Info(" Start ");

                    checkBox = new CheckBox("C_CheckBox_01", false)
                    {
                        UnitSizeWidth = 5,
                        UnitSizeHeight = 5,
                        PressedStateEnabled = true
                    };

                    ((Container)GetElement(ADDITIONALAREA))?.Add((View)checkBox);
                    StateUtility.UpdateDisabledOpacityValue(checkBox, Constant.OPACITY_DIM);
                    StateUtility.UpdatePressedOpacityValue(checkBox, Constant.OPACITY_PRESSED_65);
                    AddToElementTree(ElementName[CHECKBOX], checkBox, CHECKBOX);
                    FluxLogger.Info(" End");
                }

                return checkBox;
            }
        }

        internal CheckBox CheckBoxObj => checkBox;

        /// <summary>
        /// Same lazy pattern as CheckBox; the height is AdditionalInfo1UnitHeight at first access,
        /// 4 by default.
        /// </summary>
        internal InfoTray InfoTray
        {
            get
            {
                if (infoTray == null)
                {
                    FluxLogger.Info(" Start ");

                    infoTray = new InfoTray("C_InfoTray_01")
                    {
                        UnitSizeHeight = AdditionalInfo1UnitHeight,
                        PressedStateEnabled = true
                    };

                    ((Container)GetElement(ADDITIONALAREA))?.Add((View)infoTray);
                    StateUtility.UpdateDisabledOpacityValue(infoTray, Constant.OPACITY_DIM);
                    StateUtility.UpdatePressedOpacityValue(infoTray, Constant.OPACITY_PRESSED_65);
                    AddToElementTree(ElementName[INFOTRAY], infoTray, INFOTRAY);
                    FluxLogger.Info(" End");
                }

                return infoTray;
            }
        }

        /// <summary>
        /// The first substring found, in the order SingleLine, DoubleLine, TripleLine, picks the
        /// subclass; C_TextTileDoubleLine_01 gives TextTileDoubleLine. Any other name throws, and a
        /// null name fails at Contains.
        /// </summary>
        internal void CreateMainInfo(string treeIndex, string presetName, int unitHeight)
        {
            FluxLogger.Info(" Start ");

            if (presetName.Contains("SingleLine"))
            {
                MainInfo = new TextTileSingleLine(presetName, false);
            }
            else if (presetName.Contains("DoubleLine"))
            {
                MainInfo = new TextTileDoubleLine(presetName, false);
            }
            else if (presetName.Contains("TripleLine"))
            {
                MainInfo = new TextTileTripleLine(presetName, false);
            }
            else
            { 
                throw new ArgumentNullException("TextTile is null due to its presetName(" + presetName + ") is illegal!"); 
            }
            
            // Both plane color settings are cleared; callers wanting a plane color set it again
            // afterwards.
            MainInfo.ThemeColor["PlaneColorInternal"].ColorChip = null;
            MainInfo.ThemeColor["PlaneColorInternal"].ColorPreset = null;
            MainInfo.UnitSizeHeight = unitHeight;
            // The tile takes no check box, shared stroke, focus or listed input.
            MainInfo.CheckBoxVisibility = false;
            MainInfo.enableCommonStrokeView = false;
            ((View)MainInfo).Focusable = false;

            // Only the last two radius components are rounded.
            Utility.SetUnitCornerRadius(MainInfo, new NUI.Vector4(
                            0,
                            0,
                            (float)Utility.GetUnitCornerRadiusSize(Constant.CORNER_RADIUS_DEFAULT_TYPE),
                            (float)Utility.GetUnitCornerRadiusSize(Constant.CORNER_RADIUS_DEFAULT_TYPE)));

            MainInfo.InputEnabler["Tap"] = false;
            MainInfo.InputEnabler["Touch"] = false;
            MainInfo.InputEnabler["Hover"] = false;
            MainInfo.InputEnabler["TouchLongPress"] = false;
            ElementName["MainInfo"] = treeIndex;

            FluxLogger.Info(" End");
        }
        /// <summary>
        /// Returns null when the name is unknown or that element already exists, never the existing
        /// instance: asking for AdditionalInfo2 twice yields the new element, then null.
        /// </summary>
        internal ComponentBase CreateAdditionalInfoElement(string eName)
        {
            if (eName == "AdditionalInfo2" && AdditionalInfo2 == null)
            {
                return CreateAdditionalInfo2();
            }

            else if (eName == "AdditionalInfo3" && AdditionalInfo3 == null)
            {
                return CreateAdditionalInfo3();
            }

            else if (eName == "AdditionalInfo4" && AdditionalInfo4 == null)
            {
                return CreateAdditionalInfo4();
            }

            return null;
        }
        /// <summary>
        /// Empty hook run at the start of CreateAdditionalInfo3. An override that assigns
        /// AdditionalInfo3 makes that method return it instead of building the default.
        /// </summary>
        internal virtual void CreatePagination()
        {
        }

        internal override void UpdateLayout(float width, float height)
        {
            MainImage.SetSizeAndUpdateLayout(width, height);
            AdditionalArea.SetSizeAndUpdateLayout(width, height);
        }
        #endregion



        #region private method
        /// <summary>
        /// A fixed 15 by 15 unit, centered element; of the three builders, only this one calls
        /// AdditionalArea.UpdateLayout after adding.
        /// </summary>
        private ComponentBase CreateAdditionalInfo2()
        {
            FluxLogger.Info(" Start ");
            AdditionalInfo2 = new ComponentBase()
            {
                UnitSizeWidth = 15,
                UnitSizeHeight = 15
            };

            AdditionalInfo2.LayoutParam.ItemAlign = Aligns.Center;
            ((Container)AdditionalArea).Add((View)AdditionalInfo2);
            AdditionalArea.UpdateLayout();
            AddToElementTree(ElementName["AdditionalInfo2"], AdditionalInfo2, "AdditionalInfo2");
            FluxLogger.Info(" End");
            return AdditionalInfo2;
        }
        /// <summary>
        /// Height and alignment come from the AdditionalInfo3 fields at this moment, 5 units and
        /// bottom left by default. The element is placed at the index recorded for AdditionalInfo3.
        /// </summary>
        private ComponentBase CreateAdditionalInfo3()
        {
            FluxLogger.Info(" Start ");
            CreatePagination();
            if (AdditionalInfo3 != null)
            {
                FluxLogger.Info(" End");
                return AdditionalInfo3;
            }
            AdditionalInfo3 = new ComponentBase()
            {
                UnitSizeHeight = AdditionalInfo3UnitHeight
            };

            AdditionalInfo3.LayoutParam.ItemAlign = AdditionalInfo3ItemAlign;
            ((Container)AdditionalArea).Add((View)AdditionalInfo3);
            AddToElementTree(ElementName["AdditionalInfo3"], AdditionalInfo3, "AdditionalInfo3");
            FluxLogger.Info(" End");
            return AdditionalInfo3;
        }
        /// <summary>
        /// Height 5 units and bottom right alignment by default, taken from the fields at creation
        /// time.
        /// </summary>
        private ComponentBase CreateAdditionalInfo4()
        {
            FluxLogger.Info(" Start ");
            AdditionalInfo4 = new ComponentBase()
            {
                UnitSizeHeight = AdditionalInfo4UnitHeight
            };

            AdditionalInfo4.LayoutParam.ItemAlign = AdditionalInfo4ItemAlign;
            ((Container)AdditionalArea).Add((View)AdditionalInfo4);
            AddToElementTree(ElementName["AdditionalInfo4"], AdditionalInfo4, "AdditionalInfo4");
            FluxLogger.Info(" End");
            return AdditionalInfo4;
        }

        /// <summary>
        /// MainImage gets a uniform corner radius plus dimmed and pressed opacities. AdditionalArea
        /// is a box layout padded from the padding fields with RTL mirroring off.
        /// </summary>
        private void Initialize()
        {
            FluxLogger.Info(" Start ");

            MainImage = new ImageBox
            {
                PressedStateEnabled = true
            };

            Utility.SetUnitCornerRadius(MainImage, (float)Utility.GetUnitCornerRadiusSize(Constant.CORNER_RADIUS_DEFAULT_TYPE));

            StateUtility.UpdateDisabledOpacityValue(MainImage, Constant.OPACITY_DIM);
            StateUtility.UpdatePressedOpacityValue(MainImage, Constant.OPACITY_PRESSED_65);
            AdditionalArea = new Layout(LayoutTypes.Box);
            AdditionalArea.LayoutParam.Padding.Top = AdditionalAreaPaddingTop;
            AdditionalArea.LayoutParam.Padding.Bottom = AdditionalAreaPaddingBottom;
            AdditionalArea.LayoutParam.Padding.Left = AdditionalAreaPaddingLeft;
            AdditionalArea.LayoutParam.Padding.Right = AdditionalAreaPaddingRight;
            AdditionalArea.LayoutParam.EnableRTL = false;

            FluxLogger.Info(" End ");
        }
        #endregion
    }
}
