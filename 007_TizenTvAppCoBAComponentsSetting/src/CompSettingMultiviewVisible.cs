/*
 * Holds a fixed set of component ids that are disabled in multi-view. The set is filled once in
 * the constructor, and IsDisable only reports whether a given id is in it. Because the class is a
 * Singleton, callers share one copy instead of rebuilding the set.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingMultiviewVisible : Singleton<CompSettingMultiviewVisible>
    {
        private List<String> multiViewDisableList = new List<String>();

        public CompSettingMultiviewVisible()
        {
            SetMultiViewDisableList();
        }
        
        /// <summary>
        /// The order of these entries does not matter; only membership is checked.
        /// </summary>
        private void SetMultiViewDisableList()
        {
            multiViewDisableList.Add("s/setting.layer.aitech");
            multiViewDisableList.Add(CompSettingAudioLang.CLASS_ID);
            multiViewDisableList.Add(CompSettingCaption.CLASS_ID);
            multiViewDisableList.Add(CompSettingSubtitle.CLASS_ID);
            multiViewDisableList.Add(CompSettingGameMode.CLASS_ID);
            multiViewDisableList.Add(CompSettingPip.CLASS_ID);
            multiViewDisableList.Add(CompSettingSoundMode.CLASS_ID);
            multiViewDisableList.Add(CompSettingSoundOutput.CLASS_ID);
            multiViewDisableList.Add(CompSettingColorTone.CLASS_ID);
            multiViewDisableList.Add(CompSettingAudioFormat.CLASS_ID);
            multiViewDisableList.Add(CompSettingAutoMotion.CLASS_ID);
            multiViewDisableList.Add(CompSettingColorSpace.CLASS_ID);
            multiViewDisableList.Add(CompSettingContrastEnhancer.CLASS_ID);
            multiViewDisableList.Add(CompSettingPictureSize.CLASS_ID);
            multiViewDisableList.Add(CompSettingStoreDemo.CLASS_ID);
            multiViewDisableList.Add(CompSettingBTDeviceList.CLASS_ID);
            multiViewDisableList.Add(CompSettingAuraCast.CLASS_ID);
        }
        
        /// <summary>
        /// Uses List.Contains with default string equality, so the match is exact and
        /// case-sensitive; it scans the seventeen entries one by one.
        /// </summary>
        internal bool IsDisable(string compID)
        {
            if (multiViewDisableList != null && multiViewDisableList.Contains(compID))
            {
                return true;
            }

            return false;
        }
    }
}
