/*
 * Presents the energy saving setting as two selectable elements (Off and On), reads and writes the
 * live state through Avocd with the use-case save type, and flips it each time the component is
 * selected. When useCache is false, the constructor builds the elements, Run registers the
 * listeners and OnExit removes them. When useCache is true, setup waits for UpdateByOnShow, which
 * builds the elements, registers, syncs and then clears the flag. If FlagEnergyRegulation is set,
 * a switch to Off waits on a Yes/No message box before anything is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Application;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ServiceElementData;
using Tizen.TV.Service.Settings;
using Tizen.TV.System.Avoc;
using Tizen.TV.System;
using Tizen.TV.System.Boost;
using Tizen.TV.ContextAware;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingEnergySavingSolution : CompSettingAcceleratorBase, IEnableListener
    {

        public enum EnergySavingSolution
        {
            Off = 0,
            On  = 3
        };
        public static readonly string CLASS_ID = "s/setting.layer.energysavingsolution";
        /// <summary>
        /// Position shared by savingSolutionData and Elements, so both must keep the same order (0
        /// is Off, 1 is On).
        /// </summary>
        private int currentIndex = 0;
        /// <summary>
        /// Maps an element position to the state that element stands for; GenerateElements fills it
        /// in the same order as Elements, so Elements[i] shows savingSolutionData[i].
        /// </summary>
        private Dictionary<int, EnergySavingSolution> savingSolutionData = new Dictionary<int, EnergySavingSolution>();
        public CompSettingEnergySavingSolution(Component parent, string instanceId) :
            base(parent, CLASS_ID, instanceId)
        {
            // With useCache set, no elements exist yet; UpdateByOnShow builds them later.
            if (!useCache)
            {
                GenerateElements();
                UpdateCurrentElement();
            }
        }

        private void GenerateElements()
        {
            // Dictionary.Add throws on an existing key, so clearing first lets GenerateElements
            // run again without failing.
            savingSolutionData.Clear();
            savingSolutionData.Add(0, EnergySavingSolution.Off);
            savingSolutionData.Add(1, EnergySavingSolution.On);

            // settingEnable comes from the base class and sets the initial dimming of both
            // elements.
            Elements = new Element[]
            {
                new EnergySavingSolutionElement(this, ResourceEnergySavingSolution.UIType.OFF, settingEnable),
                new EnergySavingSolutionElement(this, ResourceEnergySavingSolution.UIType.ON, settingEnable)
            };
            // Starts at Off until UpdateCurrentElement reads the real state.
            CurrentElement = Elements[0];
        }

        private void UpdateCurrentElement()
        {
            // While quick settings are not shown, the current element and enable state are left as
            // they are.
            if (!CompSettingCommon.QuickSettingShowState())
                return;
            var currentEnergySavingSolution = CurrentEnergySavingSolution();
            // Reverse lookup from state to position, for example On gives 1. FirstOrDefault on no
            // match would give key 0, but CurrentEnergySavingSolution only returns Off or On, so a
            // match is always found.
            currentIndex = savingSolutionData.Where(obj => obj.Value == currentEnergySavingSolution).FirstOrDefault().Key;
            FSLogger.DebugC("currentIndex : %d1", (long)currentIndex);
            CurrentElement = Elements[currentIndex];
            UpdateEnable();
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            if (!useCache)
            {
                RegisterUpdateHandler();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            if (!useCache)
            {
                UnregisterUpdateHandler();
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingEnergySavingSolution(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_OOBE_CCNOV_ENERGY_SAVING_SOLUTION";
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            // A disabled menu shows the disable message and stops here, so nothing is toggled or
            // reported to KPIManager.
            if (EnergySavingSolutionCommon.ShowDisableInfomation())
                return;
            // While useCache is still set, selection changes nothing.
            if (useCache)
                return;
            ToggleEnergySavingSolution();
            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            EnergySavingSolution uiType = CurrentEnergySavingSolution();
            switch (uiType)
            {
                case EnergySavingSolution.Off:
                    return "ES_Off";
                case EnergySavingSolution.On:
                    return "ES_On";
                default:
                    FSLogger.ErrorC("Wrong Type: %s1", FSLogger.GetEnumName(uiType));
                    break;
            }
            // Reached only for a value outside the two enum members, after logging it.
            return "n";
        }

        /// <summary>
        /// UpdateByOnShow passes false because it calls UpdateCurrentElement right after, which
        /// runs UpdateEnable when quick settings are shown.
        /// </summary>
        private void RegisterUpdateHandler(bool force = true)
        {
            FSLogger.DebugC("RegisterUpdateHandler");
            // A picture mode change can alter the energy saving state, so the current element is
            // read again.
            Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            // Registers this as the IEnableListener, so the checker calls OnChange when the enable
            // flag for this menu changes.
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.ENERGY_SAVING_SOLUTION, this);
            if (force)
            {
                UpdateEnable();
            }
        }

        private void UnregisterUpdateHandler()
        {
            FSLogger.DebugC("UnregisterUpdateHandler");
            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            // Mirrors RegisterUpdateHandler, so no picture mode or enable callbacks arrive after
            // exit.
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.ENERGY_SAVING_SOLUTION, this);
        }

        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.DebugC("CompSettingEnergySavingSolution OnAvocPictureModeChanged");
            UpdateCurrentElement();
        }

        private EnergySavingSolution CurrentEnergySavingSolution()
        {
            using (new CheckDeadlock("CurrentEnergySavingSolution"))
            {
                try
                {
                    LibavocEnum.AvocEnergySavinge avocEnergySavingeState = default(LibavocEnum.AvocEnergySavinge);
                    if (Avocd.AvocGetEnergySaving(out avocEnergySavingeState, LibavocEnum.AvocSaveTypee.AVOC_SET_USECASE) == LibavocEnum.AvocErrore.AVOC_ERROR_NONE)
                    {
                        FSLogger.DebugC("AvocGetEnergySaving: %s1", FSLogger.GetEnumName(avocEnergySavingeState));
                        // Any state other than AVOC_ENERGY_SAVING_OFF counts as On.
                        if (avocEnergySavingeState == LibavocEnum.AvocEnergySavinge.AVOC_ENERGY_SAVING_OFF)
                        {
                            return EnergySavingSolution.Off;
                        }
                        else
                        {
                            return EnergySavingSolution.On;
                        }
                    }
                    else
                    {
                        FSLogger.ErrorC("AvocGetEnergySaving is failed");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                // A failed read or an exception falls back to Off, so AcceleratorInfo reports
                // "ES_Off" and the next toggle targets On.
                return EnergySavingSolution.Off;
            }
        }

        private void SetEnergySavingSolution(EnergySavingSolution energySavingSolution)
        {
            FSLogger.DebugC("Set energySavingSolution: %s1", FSLogger.GetEnumName(energySavingSolution));
            using (new CheckDeadlock("ToggleEnergySavingSolution AvocSetEnergySavingSolution"))
            {
                try
                {
                    // Errors and exceptions are only logged; the caller gets no result and has
                    // already moved CurrentElement.
                    LibavocEnum.AvocErrore error = Avocd.AvocSetEnergySaving(energySavingSolution, LibavocEnum.AvocSaveTypee.AVOC_SET_USECASE);
                    if (error != LibavocEnum.AvocErrore.AVOC_ERROR_NONE)
                    {
                        FSLogger.ErrorC("AvocSetEnergySaving is failed");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        private void ToggleEnergySavingSolution()
        {
            // The live state is read again rather than taken from currentIndex, so changes made
            // elsewhere are respected. Example: the device is On, the lookup gives 1, and (1 + 1)
            // % 2 = 0, which is Off.
            EnergySavingSolution curEnergySavingSolution = CurrentEnergySavingSolution();
            currentIndex = savingSolutionData.Where(obj => obj.Value == curEnergySavingSolution).FirstOrDefault().Key;
            currentIndex = (currentIndex + 1) % savingSolutionData.Count;

            // When regulation holds the change, currentIndex keeps the target and the message box
            // handlers finish the switch.
            if (EnergyRegulationCheck(currentIndex))
                return;

            CurrentElement = Elements[currentIndex];
            UpdateItem();

            SetEnergySavingSolution(savingSolutionData[currentIndex]);
            Singleton<Vdb>.GetInstance().SetCustomKey("BrightnessEnableChanged", true);
        }

        /// <summary>
        /// Returns true only when FlagEnergyRegulation is set and the target is Off. In that case
        /// it has queued the message box and the caller must stop.
        /// </summary>
        private bool EnergyRegulationCheck(int index)
        {
            if (CompSettingCommon.FlagEnergyRegulation == false)
                return false;
            FSLogger.DebugC("EnergyRegulationCheck: %d1, picture Mode: %s1", (long)currentIndex, FSLogger.GetEnumName(savingSolutionData[index]));
            switch (savingSolutionData[index])
            {
                case EnergySavingSolution.Off:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_SECURITY_OFF_NEUTRALID"));
                    return true;
                default:
                    break;
            }
            return false;
        }

        private void ShowEnergyRegulationMessageBox(string option)
        {
            List<Button> listButtons = new List<Button>()
            {
                new Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.YES), OnOkButtonSelected),
                new Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.NO), OnCancelButtonSelected)
            };

            // The option text is inserted into the regulation message by String.Format.
            string contents = String.Format(ResourcePictureMode.Text(ResourcePictureMode.TextType.ENERGY_REGULATION_MESSAGEBOX_MSG), option);
            // The box is queued through FSEventManager at MIDDLE priority rather than shown inside
            // this call.
            FSEventManager.Send(delegate (FSEventManager.Object o)
            {
                CompSettingCommon.ShowMessageBox(contents, listButtons, null);
            }, null, FSEventManager.Priority.MIDDLE);
        }

        /// <summary>
        /// "No" moves one step past the held target. With two entries, the held Off (0) becomes 1,
        /// which is On, so the check passes and On is written.
        /// </summary>
        private void OnCancelButtonSelected()
        {
            currentIndex = (currentIndex + 1) % savingSolutionData.Count;
            if (EnergyRegulationCheck(currentIndex))
                return;

            CurrentElement = Elements[currentIndex];
            UpdateItem();

            SetEnergySavingSolution(savingSolutionData[currentIndex]);
        }

        /// <summary>
        /// "Yes" applies the target held in currentIndex, which is Off in the only case
        /// EnergyRegulationCheck holds.
        /// </summary>
        private void OnOkButtonSelected()
        {
            CurrentElement = Elements[currentIndex];
            UpdateItem();

            SetEnergySavingSolution(savingSolutionData[currentIndex]);
        }

        public override void UpdateEnable()
        {
            FSLogger.DebugC("UpdateEnable");
            // Asks the checker to work out the flag again before UpdateEnableStatus reads its
            // cached value.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.ENERGY_SAVING_SOLUTION);
            UpdateEnableStatus();
        }

        /// <summary>
        /// Checker callback; it only reads the cached flag and does not ask the checker to work it
        /// out again.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC("key: %s1, changedValue: %s2", key, changedValue ? "T" : "F");
            UpdateEnableStatus();
        }

        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");
            // Deferred setup for the useCache case: elements and listeners are created on first
            // show.
            if (useCache)
            {
                GenerateElements();
                RegisterUpdateHandler(false);
            }
            UpdateCurrentElement();
            // Clearing the flag makes later Run, OnExit and OnSelected calls take their normal
            // paths.
            useCache = false;
            base.UpdateByOnShow();
        }

        private void UpdateEnableStatus()
        {
            bool enable;
            // Reads the cached flag only, so a fresh value depends on UpdateMenuEnable or the
            // checker having run first.
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.ENERGY_SAVING_SOLUTION, out enable);
            FSLogger.DebugC("enable: %s1", enable ? "T" : "F");
            SetEnableStatus(enable);
        }
    }
}
