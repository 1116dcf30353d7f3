/*
 * Builds the pixel refresh settings page on top of its base end-depth view. CreateViews fills the
 * info area with a translated notice whose minute count depends on a system TCON device value.
 * SetButtonsInfo supplies two buttons, each of which logs and sends one electroluminescent sensing
 * request to the display, either immediately or after power-off.
 */
using System;
using Tizen.TV.Application.Window;
using Tizen.TV.System.Config;
using Tizen.TV.System.Manager;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    class PixelRefreshView : EndDepthViewInfo_01
    {
        public PixelRefreshView(SettingListViewModel vm) : base(vm) { }

        public override void CreateViews(dynamic parent)
        {
            base.CreateViews((object)parent);
            string timeText = "30";
            int tcondevice = system_info.GetInt(SystemInfoKeye.TCONDEVICE);
            FSLogger.Info($"tcondevice : {tcondevice}");
            // timeText stays "30" unless the device value is exactly 37, which switches it to
            // "60".
            if (tcondevice == 37)
            {
                timeText = "60";
            }
            // The "<<A>>" placeholder in the translated notice receives timeText, so device value
            // 37 shows 60 minutes.
            UpdateInfoArea(CommonUtil.GetTranslation("COM_SID_GNP_MIX_CDOCT_WHEN_PIXEL_REFRESH_STARTS_THE_POWER_IS_TURNED_OFF_FOR_ABOUT_MINUTES_TURNING_ON_THE_POWER_WHILE_PIX").Replace("<<A>>", timeText));
        }

        protected override void SetButtonsInfo()
        {
            this.buttonsInfo = new List<Button>() {
                new Button(CommonUtil.GetTranslation("COM_TV_SID_START_NOW"),
                new ButtonSelectHandler(()=>{
                    FSLogger.InfoC("buttonStartNow handler");
                    DDDisplay.QDDisplayRequestELSensing(QDDisplayELSensingMode.QD_DISPLAY_EL_SENSING_IMMEDIATE);
                })),
                new Button(CommonUtil.GetTranslation(CommonUtil.GetProductSID() + "_SID_SMNT_CCJUL_START_AFTER_OFF"),
                new ButtonSelectHandler(()=>{
                    FSLogger.InfoC("buttonStartAfterOff handler");
                    DDDisplay.QDDisplayRequestELSensing(QDDisplayELSensingMode.QD_DISPLAY_EL_SENSING_AFTER_POWER_OFF);
                })),
            };
        }
    }
}
