/*
 * Builds the UI data for a sleep-timer settings element, either a default layout picked by UI type
 * or one showing a remaining time. The remaining time and dim flag persist between calls, so
 * Update rebuilds UIJson from whichever mode was last set.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class SleepTimerElement : SettingAcceleratorElementBase
    {
        private ResourceSleepTimer.UIType defaultUiType;

        /// <summary>
        /// A remaining time of -1 means no custom time is set, so Update falls back to the default
        /// layout.
        /// </summary>
        private const int INVALID_TIME = -1;
        private int remainTime;

        private bool flagDim;
        public SleepTimerElement(Entity parent, ResourceSleepTimer.UIType uiType) : base(parent)
        {
            remainTime = INVALID_TIME;
            flagDim = false;

            defaultUiType = uiType;
            Menu = new List<MenuItem>();
            Menu.Add(new SleepTimerMenuItem(this));

            // With a null parent the null-conditional yields null, which concatenates as empty,
            // giving just "@" followed by the UI type name.
            ElementID = parent?.ID + "@" + uiType.ToString();
        }

        public override void Update()
        {
            DebugC("Update defaultUiType: %s1 remainTime: %d1", remainTime, defaultUiType.GetEnumName());
            if (remainTime == INVALID_TIME)
            {
                SetDefaultData();
            }
            else
            {
                SetCustomData(remainTime);
            }
            base.Update();
        }

        public void SetDefaultData()
        {
            DebugC("SetDefaultData defaultUiType: %s1, remainTime: %d1", remainTime, defaultUiType.GetEnumName());

            remainTime = INVALID_TIME;
            UIJson = ResourceSleepTimer.Data(defaultUiType, flagDim);
        }

        public void SetCustomData(int remainTime)
        {
            DebugC("SetCustomData defaultUiType: %s1, remainTime: %d1", remainTime, defaultUiType.GetEnumName());

            this.remainTime = remainTime;
            UIJson = ResourceSleepTimer.Data(remainTime, flagDim);
        }

        public override void UpdateEnable(bool enable)
        {
            // Only stores the flag; the dim state in UIJson changes at the next Update or
            // SetDefaultData/SetCustomData call.
            flagDim = (!enable);
        }
    }
}
