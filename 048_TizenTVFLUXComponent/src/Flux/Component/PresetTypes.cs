// FLUX presets (own code, namespace Tizen.TV.FLUX.Component): the preset types ComponentEntry registers by name.
// Each builds the element tree of its component plainly: a root layout (tree index "1") of the preset's layout
// type; families share a base. Colour presets hold the colour chip of each state.
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class UIPlateRect : BasicPreset { public UIPlateRect() : base(LayoutTypes.Frame) { } }
    public class UIPlateRoundRect : BasicPreset { public UIPlateRoundRect() : base(LayoutTypes.Frame) { } }
    public class UIPlateRound : BasicPreset { public UIPlateRound() : base(LayoutTypes.Frame) { } }
    public class CButtonBasicText01 : BasicPreset { public CButtonBasicText01() : base(LayoutTypes.Frame) { } }
    public class CButtonBasicText02 : BasicPreset { public CButtonBasicText02() : base(LayoutTypes.Frame) { } }
    public class CButtonBasicText03 : BasicPreset { public CButtonBasicText03() : base(LayoutTypes.Frame) { } }
    public class CButtonBasicIcon01 : BasicPreset { public CButtonBasicIcon01() : base(LayoutTypes.Frame) { } }
    public class CButtonBasicIcon02 : BasicPreset { public CButtonBasicIcon02() : base(LayoutTypes.Frame) { } }
    public class CButtonDropdown01 : BasicPreset { public CButtonDropdown01() : base(LayoutTypes.Frame) { } }
    public class CButtonToggleIcon01 : BasicPreset { public CButtonToggleIcon01() : base(LayoutTypes.Frame) { } }
    public class CButtonToggleIcon02 : BasicPreset { public CButtonToggleIcon02() : base(LayoutTypes.Frame) { } }
    public class CButtonToggleIcon03 : BasicPreset { public CButtonToggleIcon03() : base(LayoutTypes.Frame) { } }
    public class CTextBoxSingleLine01 : BasicPreset { public CTextBoxSingleLine01() : base(LayoutTypes.Frame) { } }
    public class CTextBoxMultiLine01 : BasicPreset { public CTextBoxMultiLine01() : base(LayoutTypes.FlexV) { } }
    public class CTextArea01 : BasicPreset { public CTextArea01() : base(LayoutTypes.Frame) { } }
    public class CTextArea02 : BasicPreset { public CTextArea02() : base(LayoutTypes.Frame) { } }
    public class CImageTileBasic01 : ImageTilePreset { }
    public class CImageTileBasic02 : ImageTilePreset { }
    public class CImageTileBasic03 : ImageTilePreset { }
    public class CImageTileBottom01 : CImageTileBottomBase { }
    public class CImageTileBottom02 : CImageTileBottomBase { }
    public class CImageTileBottom03 : CImageTileBottomBase { }
    public class CImageTileBottom04 : CImageTileBottomBase { }
    public class CImageTileBottom05 : CImageTileBottomBase { }
    public class CImageTileBottom06 : CImageTileBottomBase { }
    public class CInputFieldWide : BasicPreset { public CInputFieldWide() : base(LayoutTypes.Frame) { } }
    public class CInputFieldStack : BasicPreset { public CInputFieldStack() : base(LayoutTypes.Frame) { } }
    public class CInputFieldMultiLine : BasicPreset { public CInputFieldMultiLine() : base(LayoutTypes.FlexV) { } }
    public class CPin2Line : BasicPreset { public CPin2Line() : base(LayoutTypes.Frame) { } }
    public class CInfoTray01 : BasicPreset { public CInfoTray01() : base(LayoutTypes.Frame) { } }
    public class CTextTileSingleLine01 : BasicPreset { public CTextTileSingleLine01() : base(LayoutTypes.Frame) { } }
    public class CTextTileSingleLine02 : BasicPreset { public CTextTileSingleLine02() : base(LayoutTypes.Frame) { } }
    public class CTextTileSingleLine03 : BasicPreset { public CTextTileSingleLine03() : base(LayoutTypes.Frame) { } }
    public class CTextTileSingleLine04 : BasicPreset { public CTextTileSingleLine04() : base(LayoutTypes.Frame) { } }
    public class CTextTileDoubleLine01 : BasicPreset { public CTextTileDoubleLine01() : base(LayoutTypes.FlexV) { } }
    public class CTextTileDoubleLine02 : BasicPreset { public CTextTileDoubleLine02() : base(LayoutTypes.FlexV) { } }
    public class CTextTileDoubleLine03 : BasicPreset { public CTextTileDoubleLine03() : base(LayoutTypes.FlexV) { } }
    public class CTextTileDoubleLine04 : BasicPreset { public CTextTileDoubleLine04() : base(LayoutTypes.FlexV) { } }
    public class CTextTileComplex01 : BasicPreset { public CTextTileComplex01() : base(LayoutTypes.Frame) { } }
    public class CTextTileComplex02 : BasicPreset { public CTextTileComplex02() : base(LayoutTypes.Frame) { } }
    public class CTextTileComplex03 : BasicPreset { public CTextTileComplex03() : base(LayoutTypes.Frame) { } }
    public class CTextTileComplex04 : BasicPreset { public CTextTileComplex04() : base(LayoutTypes.Frame) { } }
    public class CTextTileComplex05 : BasicPreset { public CTextTileComplex05() : base(LayoutTypes.Frame) { } }
    public class CTextTileTripleLine01 : BasicPreset { public CTextTileTripleLine01() : base(LayoutTypes.FlexV) { } }
    public class CTextTileTripleLine02 : BasicPreset { public CTextTileTripleLine02() : base(LayoutTypes.FlexV) { } }
    public class CTooltipSingleLine01 : BasicPreset { public CTooltipSingleLine01() : base(LayoutTypes.FlexV) { } }
    public class CTooltipSingleLine02 : BasicPreset { public CTooltipSingleLine02() : base(LayoutTypes.FlexV) { } }
    public class CTooltipMultiLine01 : BasicPreset { public CTooltipMultiLine01() : base(LayoutTypes.FlexV) { } }
    public class CTooltipMultiLine02 : BasicPreset { public CTooltipMultiLine02() : base(LayoutTypes.FlexV) { } }
    public class CTooltipDoubleLine01 : BasicPreset { public CTooltipDoubleLine01() : base(LayoutTypes.FlexV) { } }
    public class CTooltipDoubleLine02 : BasicPreset { public CTooltipDoubleLine02() : base(LayoutTypes.FlexV) { } }
    public class CScrollBarH01 : BasicPreset { public CScrollBarH01() : base(LayoutTypes.FlexH) { } }
    public class CScrollBarTouchH01 : BasicPreset { public CScrollBarTouchH01() : base(LayoutTypes.Frame) { } }
    public class CScrollBarV01 : BasicPreset { public CScrollBarV01() : base(LayoutTypes.FlexV) { } }
    public class CScrollBarTouchV01 : BasicPreset { public CScrollBarTouchV01() : base(LayoutTypes.Frame) { } }
    public class CCheckBox01 : BasicPreset { public CCheckBox01() : base(LayoutTypes.Frame) { } }
    public class CRadioButton01 : BasicPreset { public CRadioButton01() : base(LayoutTypes.Frame) { } }
    public class CSwitch01 : BasicPreset { public CSwitch01() : base(LayoutTypes.Frame) { } }
    public class CStepIndicator01 : PaginationPresetBase { }
    public class CHeader01 : BasicPreset { public CHeader01() : base(LayoutTypes.FlexH) { } }
    public class CHeader02 : BasicPreset { public CHeader02() : base(LayoutTypes.FlexH) { } }
    public class CHeader03 : BasicPreset { public CHeader03() : base(LayoutTypes.FlexH) { } }
    public class CBasicSliderH01 : BasicPreset { public CBasicSliderH01() : base(LayoutTypes.FlexH) { } }
    public class CBasicSliderH02 : BasicPreset { public CBasicSliderH02() : base(LayoutTypes.FlexH) { } }
    public class CBasicSliderV01 : BasicPreset { public CBasicSliderV01() : base(LayoutTypes.Frame) { } }
    public class CLevelSliderH01 : BasicPreset { public CLevelSliderH01() : base(LayoutTypes.FlexH) { } }
    public class CPlaybackSlider01 : BasicPreset { public CPlaybackSlider01() : base(LayoutTypes.Frame) { } }
    public class CStepIndicator02 : PaginationPresetBase { }
    public class CPagination01 : PaginationPresetBase { }
    public class CTimelinePagination01 : PaginationPresetBase { }
    public class CSpinControlH01 : BasicPreset { public CSpinControlH01() : base(LayoutTypes.FlexH) { } }
    public class CSpinControlV01 : BasicPreset { public CSpinControlV01() : base(LayoutTypes.FlexV) { } }
    public class PDatePicker01 : PickerPresetBase { }
    public class PTimePicker01 : PickerPresetBase { }
    public class PBasicPicker01 : PickerPresetBase { }
    public class PListH01 : BasicPreset { public PListH01() : base(LayoutTypes.FlexH) { } }
    public class PListH02 : BasicPreset { public PListH02() : base(LayoutTypes.FlexH) { } }
    public class PListV01 : BasicPreset { public PListV01() : base(LayoutTypes.FlexV) { } }
    public class PGridH01 : BasicPreset { public PGridH01() : base(LayoutTypes.FlexH) { } }
    public class PGridV01 : BasicPreset { public PGridV01() : base(LayoutTypes.FlexV) { } }
    public class PListOption01 : BasicPreset { public PListOption01() : base(LayoutTypes.FlexV) { } }
    public class PListOption02 : BasicPreset { public PListOption02() : base(LayoutTypes.FlexV) { } }
    public class CScrollViewH01 : BasicPreset { public CScrollViewH01() : base(LayoutTypes.FlexH) { } }
    public class CScrollViewV01 : BasicPreset { public CScrollViewV01() : base(LayoutTypes.FlexV) { } }
    public class CScrollViewV02 : BasicPreset { public CScrollViewV02() : base(LayoutTypes.FlexV) { } }
    public class CLoading01 : BasicPreset { public CLoading01() : base(LayoutTypes.Frame) { } }
    public class CProgressBarWide01 : BasicPreset { public CProgressBarWide01() : base(LayoutTypes.Frame) { } }
    public class CProgressBarWide02 : BasicPreset { public CProgressBarWide02() : base(LayoutTypes.Frame) { } }
    public class CProgressBarStack01 : BasicPreset { public CProgressBarStack01() : base(LayoutTypes.Frame) { } }
    public class CProgressCircle01 : BasicPreset { public CProgressCircle01() : base(LayoutTypes.Frame) { } }
    public class CProgressCircle02 : BasicPreset { public CProgressCircle02() : base(LayoutTypes.Frame) { } }
    public class PPopupToast01 : BasicPreset { public PPopupToast01() : base(LayoutTypes.FlexV) { } }
    public class PPopupToast02 : BasicPreset { public PPopupToast02() : base(LayoutTypes.FlexV) { } }
    public class PPopupToast03 : BasicPreset { public PPopupToast03() : base(LayoutTypes.FlexV) { } }
    public class PPopupBasicBottom01 : BasicPreset { public PPopupBasicBottom01() : base(LayoutTypes.FlexV) { } }
    public class PPopupBasicBottom02 : BasicPreset { public PPopupBasicBottom02() : base(LayoutTypes.FlexV) { } }
    public class PPopupLargeBottom01 : BasicPreset { public PPopupLargeBottom01() : base(LayoutTypes.FlexV) { } }
    public class PPopupLargeBottom02 : BasicPreset { public PPopupLargeBottom02() : base(LayoutTypes.FlexV) { } }
    public class PPopupBasicRight01 : BasicPreset { public PPopupBasicRight01() : base(LayoutTypes.FlexV) { } }
    public class PPopupBasicRight02 : BasicPreset { public PPopupBasicRight02() : base(LayoutTypes.FlexV) { } }
    public class PPopupLargeRight01 : BasicPreset { public PPopupLargeRight01() : base(LayoutTypes.FlexV) { } }
    public class PPopupLargeRight02 : BasicPreset { public PPopupLargeRight02() : base(LayoutTypes.FlexV) { } }
    public class PPopupSmallBottom01 : BasicPreset { public PPopupSmallBottom01() : base(LayoutTypes.FlexV) { } }
    public class PPopupExLargeBottom01 : BasicPreset { public PPopupExLargeBottom01() : base(LayoutTypes.FlexV) { } }
    public class PPopupExLargeBottom02 : BasicPreset { public PPopupExLargeBottom02() : base(LayoutTypes.FlexV) { } }
    public class PPopupExLargeRight01 : BasicPreset { public PPopupExLargeRight01() : base(LayoutTypes.FlexV) { } }
    public class PPopupExLargeRight02 : BasicPreset { public PPopupExLargeRight02() : base(LayoutTypes.FlexV) { } }
    public class PTabH01 : BasicPreset { public PTabH01() : base(LayoutTypes.FlexH) { } }
    public class PTabV01 : BasicPreset { public PTabV01() : base(LayoutTypes.FlexV) { } }
    public class PTabH02 : BasicPreset { public PTabH02() : base(LayoutTypes.FlexH) { } }
    public class PTabH03 : BasicPreset { public PTabH03() : base(LayoutTypes.FlexH) { } }
    public class PTabH04 : BasicPreset { public PTabH04() : base(LayoutTypes.FlexH) { } }
    public class PBanner : BasicPreset { public PBanner() : base(LayoutTypes.FlexH) { } }
    public class PBannerBase : BasicPreset { public PBannerBase() : base(LayoutTypes.FlexH) { } }
    public class PButtonBanner01 : BasicPreset { public PButtonBanner01() : base(LayoutTypes.FlexH) { } }
    public class PFullBanner01 : BasicPreset { public PFullBanner01() : base(LayoutTypes.FlexH) { } }
    public class PGalleryBanner01 : BasicPreset { public PGalleryBanner01() : base(LayoutTypes.FlexH) { } }
    public class BarVBackground : BasicPreset { public BarVBackground() : base(LayoutTypes.Frame) { } }
    public class BarVCurrent : BasicPreset { public BarVCurrent() : base(LayoutTypes.Frame) { } }
    public class BarVProgress : BasicPreset { public BarVProgress() : base(LayoutTypes.Frame) { } }
    public class BarVPreloading : BasicPreset { public BarVPreloading() : base(LayoutTypes.Frame) { } }
    public class BarVRecording : BasicPreset { public BarVRecording() : base(LayoutTypes.Frame) { } }
    public class BarVScroll : BasicPreset { public BarVScroll() : base(LayoutTypes.Frame) { } }
    public class BarHBackground : BasicPreset { public BarHBackground() : base(LayoutTypes.Frame) { } }
    public class BarHCurrent : BasicPreset { public BarHCurrent() : base(LayoutTypes.Frame) { } }
    public class BarHProgress : BasicPreset { public BarHProgress() : base(LayoutTypes.Frame) { } }
    public class BarHPreloading : BasicPreset { public BarHPreloading() : base(LayoutTypes.Frame) { } }
    public class BarHRecording : BasicPreset { public BarHRecording() : base(LayoutTypes.Frame) { } }
    public class BarHScroll : BasicPreset { public BarHScroll() : base(LayoutTypes.Frame) { } }
    public class BarVTouchBackground : BasicPreset { public BarVTouchBackground() : base(LayoutTypes.Frame) { } }
    public class BarVTouchScroll : BasicPreset { public BarVTouchScroll() : base(LayoutTypes.Frame) { } }
    public class BarHTouchBackground : BasicPreset { public BarHTouchBackground() : base(LayoutTypes.Frame) { } }
    public class BarHTouchScroll : BasicPreset { public BarHTouchScroll() : base(LayoutTypes.Frame) { } }
    public class VirtualScreenComponentPreset : BasicPreset { public VirtualScreenComponentPreset() : base(LayoutTypes.Frame) { } }
    public class CMedia01 : BasicPreset { public CMedia01() : base(LayoutTypes.Frame) { } }
    public class COpenView01 : BasicPreset { public COpenView01() : base(LayoutTypes.Frame) { } }
    public class COpenView02 : BasicPreset { public COpenView02() : base(LayoutTypes.Frame) { } }
    public class PWindowFooterPreset : BasicPreset { public PWindowFooterPreset() : base(LayoutTypes.Frame) { } }
    public class PWindowHeaderPreset : BasicPreset { public PWindowHeaderPreset() : base(LayoutTypes.FlexH) { } }
    public class IIconArrowXS : BasicPreset { public IIconArrowXS() : base(LayoutTypes.Frame) { } }
    public class IIconArrowS : BasicPreset { public IIconArrowS() : base(LayoutTypes.Frame) { } }
    public class IIconArrowM : BasicPreset { public IIconArrowM() : base(LayoutTypes.Frame) { } }
    public class IIconArrowL : BasicPreset { public IIconArrowL() : base(LayoutTypes.Frame) { } }
    public class IButtonArrowRight : BasicPreset { public IButtonArrowRight() : base(LayoutTypes.Frame) { } }
    public class IButtonArrowDown : BasicPreset { public IButtonArrowDown() : base(LayoutTypes.Frame) { } }
    public class IButtonArrowLeft : BasicPreset { public IButtonArrowLeft() : base(LayoutTypes.Frame) { } }
    public class IButtonArrowUp : BasicPreset { public IButtonArrowUp() : base(LayoutTypes.Frame) { } }
    public class BigImage1Preset : BasicPreset { public BigImage1Preset() : base(LayoutTypes.Frame) { } }
    public class BigImage2Preset : BasicPreset { public BigImage2Preset() : base(LayoutTypes.Frame) { } }
    public class Details1Preset : BasicPreset { public Details1Preset() : base(LayoutTypes.Frame) { } }
    public class Details2Preset : BasicPreset { public Details2Preset() : base(LayoutTypes.Frame) { } }
    public class StackUp1Preset : BasicPreset { public StackUp1Preset() : base(LayoutTypes.Frame) { } }
    public class StackUp2Preset : BasicPreset { public StackUp2Preset() : base(LayoutTypes.Frame) { } }
    public class StackUp3Preset : BasicPreset { public StackUp3Preset() : base(LayoutTypes.Frame) { } }
    public class StudioPreset : BasicPreset { public StudioPreset() : base(LayoutTypes.Frame) { } }
    public class TerracePreset : BasicPreset { public TerracePreset() : base(LayoutTypes.Frame) { } }
    public class TType1Preset : BasicPreset { public TType1Preset() : base(LayoutTypes.Frame) { } }
    public class TType2Preset : BasicPreset { public TType2Preset() : base(LayoutTypes.Frame) { } }
    public class VTabPreset : BasicPreset { public VTabPreset() : base(LayoutTypes.Frame) { } }
    public class WindowPreset : BasicPreset { public WindowPreset() : base(LayoutTypes.Frame) { } }
    public class SheetPreset : BasicPreset { public SheetPreset() : base(LayoutTypes.Frame) { } }

    public class CPInfo1100 : ColorPresetBase { public CPInfo1100() { ColorPresetSet[StateUtility.Normal] = "CC_Info1100"; } }
    public class CPInfo190 : ColorPresetBase { public CPInfo190() { ColorPresetSet[StateUtility.Normal] = "CC_Info190"; } }
    public class CPInfo180 : ColorPresetBase { public CPInfo180() { ColorPresetSet[StateUtility.Normal] = "CC_Info180"; } }
    public class CPInfo170 : ColorPresetBase { public CPInfo170() { ColorPresetSet[StateUtility.Normal] = "CC_Info170"; } }
    public class CPInfo160 : ColorPresetBase { public CPInfo160() { ColorPresetSet[StateUtility.Normal] = "CC_Info160"; } }
    public class CPInfo150 : ColorPresetBase { public CPInfo150() { ColorPresetSet[StateUtility.Normal] = "CC_Info150"; } }
    public class CPInfo2100 : ColorPresetBase { public CPInfo2100() { ColorPresetSet[StateUtility.Normal] = "CC_Info2100"; } }
    public class CPInfo1100A : ColorPresetBase { public CPInfo1100A() { ColorPresetSet[StateUtility.Normal] = "CC_Info1100A"; } }
    public class CPInfo180A : ColorPresetBase { public CPInfo180A() { ColorPresetSet[StateUtility.Normal] = "CC_Info180A"; } }
    public class CPInfo3100 : ColorPresetBase { public CPInfo3100() { ColorPresetSet[StateUtility.Normal] = "CC_Info3100"; } }
    public class CPPlane220 : ColorPresetBase { public CPPlane220() { ColorPresetSet[StateUtility.Normal] = "CC_Plane220"; } }
    public class CPPlane200 : ColorPresetBase { public CPPlane200() { ColorPresetSet[StateUtility.Normal] = "CC_Plane200"; } }
    public class CPPlane200TileFS : ColorPresetBase { public CPPlane200TileFS() { ColorPresetSet[StateUtility.Normal] = "CC_Plane200TileFS"; } }
    public class CPPlane220TileFS : ColorPresetBase { public CPPlane220TileFS() { ColorPresetSet[StateUtility.Normal] = "CC_Plane220TileFS"; } }
    public class CPPlane230 : ColorPresetBase { public CPPlane230() { ColorPresetSet[StateUtility.Normal] = "CC_Plane230"; } }
    public class CPPlane270 : ColorPresetBase { public CPPlane270() { ColorPresetSet[StateUtility.Normal] = "CC_Plane270"; } }
    public class CPPlane270BtnFS : ColorPresetBase { public CPPlane270BtnFS() { ColorPresetSet[StateUtility.Normal] = "CC_Plane270BTNFS"; } }
    public class CPPlaneBtnFS : ColorPresetBase { public CPPlaneBtnFS() { ColorPresetSet[StateUtility.Normal] = "CC_PlaneBTNFS"; } }
    public class CPPlanePopupBtnFS : ColorPresetBase { public CPPlanePopupBtnFS() { ColorPresetSet[StateUtility.Normal] = "CC_PlanePopupBTNFS"; } }
    public class CPPlane280 : ColorPresetBase { public CPPlane280() { ColorPresetSet[StateUtility.Normal] = "CC_Plane280"; } }
    public class CPPlane200A : ColorPresetBase { public CPPlane200A() { ColorPresetSet[StateUtility.Normal] = "CC_Plane200A"; } }
    public class CPPlane2100 : ColorPresetBase { public CPPlane2100() { ColorPresetSet[StateUtility.Normal] = "CC_Plane2100"; } }
    public class CPPlane110 : ColorPresetBase { public CPPlane110() { ColorPresetSet[StateUtility.Normal] = "CC_Plane110"; } }
    public class CPPlaneInputfield : ColorPresetBase { public CPPlaneInputfield() { ColorPresetSet[StateUtility.Normal] = "CC_PlaneInputfield"; } }
    public class CPPlaneDropdown : ColorPresetBase { public CPPlaneDropdown() { ColorPresetSet[StateUtility.Normal] = "CC_PlaneDropdown"; } }
    public class CPPlaneDropdownBtnFS : ColorPresetBase { public CPPlaneDropdownBtnFS() { ColorPresetSet[StateUtility.Normal] = "CC_PlaneDropdownBTNFS"; } }
    public class CPPlaneMouseArrowItem : ColorPresetBase { public CPPlaneMouseArrowItem() { ColorPresetSet[StateUtility.Normal] = "CC_PlaneMouseArrowItem"; } }
    public class CPPoint1100 : ColorPresetBase { public CPPoint1100() { ColorPresetSet[StateUtility.Normal] = "CC_Point1100"; } }
    public class CPPoint3100 : ColorPresetBase { public CPPoint3100() { ColorPresetSet[StateUtility.Normal] = "CC_Point3100"; } }
    public class CPPoint5100 : ColorPresetBase { public CPPoint5100() { ColorPresetSet[StateUtility.Normal] = "CC_Point5100"; } }
    public class CPPoint6100 : ColorPresetBase { public CPPoint6100() { ColorPresetSet[StateUtility.Normal] = "CC_Point6100"; } }
    public class CPLine120 : ColorPresetBase { public CPLine120() { ColorPresetSet[StateUtility.Normal] = "CC_Line120"; } }
    public class CPLine105 : ColorPresetBase { public CPLine105() { ColorPresetSet[StateUtility.Normal] = "CC_Line105"; } }
    public class CPStroke210 : ColorPresetBase { public CPStroke210() { ColorPresetSet[StateUtility.Normal] = "CC_Stroke210"; } }
    public class CPPlaneItemOn : ColorPresetBase { public CPPlaneItemOn() { ColorPresetSet[StateUtility.Normal] = "CC_PlaneItemOn"; } }
    public class CPPlaneItemOff : ColorPresetBase { public CPPlaneItemOff() { ColorPresetSet[StateUtility.Normal] = "CC_PlaneItemOff"; } }
    public class CPInfoMouseArrowIcon : ColorPresetBase { public CPInfoMouseArrowIcon() { ColorPresetSet[StateUtility.Normal] = "CC_InfoMouseArrowIcon"; } }
    public class CPImageTileCommonBG : ColorPresetBase { public CPImageTileCommonBG() { ColorPresetSet[StateUtility.Normal] = "CC_InternalImageTileCommonBG"; } }
    public class CPImageTileTransparentBG : ColorPresetBase { public CPImageTileTransparentBG() { ColorPresetSet[StateUtility.Normal] = "CC_InternalImageTileTransparentBG"; } }
    public class CPUIPlateStroke : ColorPresetBase { public CPUIPlateStroke() { ColorPresetSet[StateUtility.Normal] = "CC_InternalUIPlateStroke"; } }
    public class CPLine110 : ColorPresetBase { public CPLine110() { ColorPresetSet[StateUtility.Normal] = "CC_Line110"; } }
}
