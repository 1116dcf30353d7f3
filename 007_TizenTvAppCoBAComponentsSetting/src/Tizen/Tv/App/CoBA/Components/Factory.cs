/*
 * Registers each setting component class with the caller's component version manager, pairing its
 * CLASS_ID with its Alloc creator and a number. GetComponents adds every registration and then
 * calls LoadResources. LoadResources loads two DLLs from the shared library path into the default
 * load context and, after both loads succeed, prepares the resource helper. A per-instance flag
 * stops repeated GetComponents calls from loading the assemblies again. Load failures are only
 * logged, so callers always get true back.
 */
using System;
using System.Runtime.Loader;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Components.Setting;
using static Tizen.Tv.App.CoBA.Components.Setting.Globals;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// The factory class of component.
    /// </summary>
    public sealed class Factory : IComponentFactory
    {
        /// <summary>
        /// Becomes true only after both assemblies load without throwing. Once it is true, later
        /// LoadResources calls return early and Prepare is not run again.
        /// </summary>
        private bool flagLoadResource = false;

        /// <summary>
        /// Registrations go into the manager passed by ref. The result is always true, even when
        /// resource loading fails, because LoadResources catches its own exceptions.
        /// </summary>
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            //System component
            cvm.Add(Setting.CompSystemSetting.CLASS_ID, new ComponentAgent(Setting.CompSystemSetting.Alloc, 2));

            //Setting component
            cvm.Add(Setting.CompSetting.CLASS_ID, new ComponentAgent(Setting.CompSetting.Alloc, 3));
            cvm.Add(Setting.CompSettingLayer.CLASS_ID, new ComponentAgent(Setting.CompSettingLayer.Alloc, 3));
            cvm.Add(Setting.CompSettingMore.CLASS_ID, new ComponentAgent(Setting.CompSettingMore.Alloc, 3));
            cvm.Add(Setting.CompSettingSupport.CLASS_ID, new ComponentAgent(Setting.CompSettingSupport.Alloc, 3));

            //Accelerator Menu
            cvm.Add(Setting.CompSettingAIInterpreter.CLASS_ID, new ComponentAgent(Setting.CompSettingAIInterpreter.Alloc, 3));
            cvm.Add(Setting.CompSettingPictureMode.CLASS_ID, new ComponentAgent(Setting.CompSettingPictureMode.Alloc, 3));
            cvm.Add(Setting.CompSettingPictureSetup.CLASS_ID, new ComponentAgent(Setting.CompSettingPictureSetup.Alloc, 3));
            cvm.Add(Setting.CompSettingSoundMode.CLASS_ID, new ComponentAgent(Setting.CompSettingSoundMode.Alloc, 3));
            cvm.Add(Setting.CompSettingSoundOutput.CLASS_ID, new ComponentAgent(Setting.CompSettingSoundOutput.Alloc, 3));

            cvm.Add(Setting.CompSettingSoundOutputMenuLayer.CLASS_ID, new ComponentAgent(Setting.CompSettingSoundOutputMenuLayer.Alloc, 3));
            cvm.Add(Setting.CompSettingSoundOutputLayer.CLASS_ID, new ComponentAgent(Setting.CompSettingSoundOutputLayer.Alloc, 3));
            cvm.Add(Setting.CompSettingDisconnectMenuTile.CLASS_ID, new ComponentAgent(Setting.CompSettingDisconnectMenuTile.Alloc, 3));
            cvm.Add(Setting.CompSettingSetupQSymphonyMenuTile.CLASS_ID, new ComponentAgent(Setting.CompSettingSetupQSymphonyMenuTile.Alloc, 3));
            cvm.Add(Setting.CompSettingGalaxyBudsMenuTile.CLASS_ID, new ComponentAgent(Setting.CompSettingGalaxyBudsMenuTile.Alloc, 3));
            cvm.Add(Setting.CompSettingSoundOutputTile.CLASS_ID, new ComponentAgent(Setting.CompSettingSoundOutputTile.Alloc, 3));
            cvm.Add(Setting.CompSettingBTDeviceList.CLASS_ID, new ComponentAgent(Setting.CompSettingBTDeviceList.Alloc, 1));

            //Old Picture Mode
            cvm.Add(Setting.CompSettingGameMode.CLASS_ID, new ComponentAgent(Setting.CompSettingGameMode.Alloc, 3));
            cvm.Add(Setting.CompSettingInputDevice.CLASS_ID, new ComponentAgent(Setting.CompSettingInputDevice.Alloc, 3));

            //Accessibility
            cvm.Add(Setting.CompSettingAccessibilityMenuLayer.CLASS_ID, new ComponentAgent(Setting.CompSettingAccessibilityMenuLayer.Alloc, 3));
            cvm.Add(Setting.CompSettingAccessibilityMenu.CLASS_ID, new ComponentAgent(Setting.CompSettingAccessibilityMenu.Alloc, 3));

            //Caption
            cvm.Add(Setting.CompSettingCaption.CLASS_ID, new ComponentAgent(Setting.CompSettingCaption.Alloc, 3));
            cvm.Add(Setting.CompSettingCaptionLayer.CLASS_ID, new ComponentAgent(Setting.CompSettingCaptionLayer.Alloc, 3));
            cvm.Add(Setting.CompSettingCaptionTile.CLASS_ID, new ComponentAgent(Setting.CompSettingCaptionTile.Alloc, 3));

            //Sleep Timer
            cvm.Add(Setting.CompSettingSleepTimer.CLASS_ID, new ComponentAgent(Setting.CompSettingSleepTimer.Alloc, 3));

            //Color Tone
            cvm.Add(Setting.CompSettingColorTone.CLASS_ID, new ComponentAgent(Setting.CompSettingColorTone.Alloc, 3));

            //Auto Motion
            cvm.Add(Setting.CompSettingAutoMotion.CLASS_ID, new ComponentAgent(Setting.CompSettingAutoMotion.Alloc, 3));

            //Audio Format
            cvm.Add(Setting.CompSettingAudioFormat.CLASS_ID, new ComponentAgent(Setting.CompSettingAudioFormat.Alloc, 3));

            //Picture Size
            cvm.Add(Setting.CompSettingPictureSize.CLASS_ID, new ComponentAgent(Setting.CompSettingPictureSize.Alloc, 3));

            //Subtitles
            cvm.Add(Setting.CompSettingSubtitle.CLASS_ID, new ComponentAgent(Setting.CompSettingSubtitle.Alloc, 3));
            cvm.Add(Setting.CompSettingSubtitleLayer.CLASS_ID, new ComponentAgent(Setting.CompSettingSubtitleLayer.Alloc, 3));
            cvm.Add(Setting.CompSettingSubtitleTile.CLASS_ID, new ComponentAgent(Setting.CompSettingSubtitleTile.Alloc, 3));

            //Audio Lang
            cvm.Add(Setting.CompSettingAudioLang.CLASS_ID, new ComponentAgent(Setting.CompSettingAudioLang.Alloc, 3));

            //PIP
            cvm.Add(Setting.CompSettingPip.CLASS_ID, new ComponentAgent(Setting.CompSettingPip.Alloc, 3));

            //Contrast Enhancer
            cvm.Add(Setting.CompSettingContrastEnhancer.CLASS_ID, new ComponentAgent(Setting.CompSettingContrastEnhancer.Alloc, 3));

            //Color Space
            cvm.Add(Setting.CompSettingColorSpace.CLASS_ID, new ComponentAgent(Setting.CompSettingColorSpace.Alloc, 3));

            //Energy Saving
            cvm.Add(Setting.CompSettingEnergySaving.CLASS_ID, new ComponentAgent(Setting.CompSettingEnergySaving.Alloc, 3));

            //Store Demo
            cvm.Add(Setting.CompSettingStoreDemo.CLASS_ID, new ComponentAgent(Setting.CompSettingStoreDemo.Alloc, 3));

            //LUXO
            cvm.Add(Setting.CompSettingLuxoKeystone.CLASS_ID, new ComponentAgent(Setting.CompSettingLuxoKeystone.Alloc, 3));
            cvm.Add(Setting.CompSettingLuxoFocus.CLASS_ID, new ComponentAgent(Setting.CompSettingLuxoFocus.Alloc, 3));
            cvm.Add(Setting.CompSettingLuxoScaleMove.CLASS_ID, new ComponentAgent(Setting.CompSettingLuxoScaleMove.Alloc, 3));

            //Picture Off
            cvm.Add(Setting.CompSettingPictureOff.CLASS_ID, new ComponentAgent(Setting.CompSettingPictureOff.Alloc, 3));

            //Edit
            cvm.Add(Setting.CompSettingEditLayer.CLASS_ID, new ComponentAgent(Setting.CompSettingEditLayer.Alloc, 1));
            cvm.Add(Setting.CompSettingEdit.CLASS_ID, new ComponentAgent(Setting.CompSettingEdit.Alloc, 1));

            //Energy Saving Solution
            cvm.Add(Setting.CompSettingEnergySavingSolution.CLASS_ID, new ComponentAgent(Setting.CompSettingEnergySavingSolution.Alloc, 1));

            //Motion Virtualization
            cvm.Add(Setting.CompSettingMV.CLASS_ID, new ComponentAgent(Setting.CompSettingMV.Alloc, 100));

            //AuraCast
            cvm.Add(Setting.CompSettingAuraCast.CLASS_ID, new ComponentAgent(Setting.CompSettingAuraCast.Alloc, 1));

            // Loading comes after every Add, so all classes are registered even if a DLL load then
            // throws.
            LoadResources();

            return true;
        }

        /// <summary>
        /// The resource logic DLL is loaded before the text resource DLL. If either load throws,
        /// the flag stays false and the next call attempts both loads again from the start.
        /// </summary>
        private void LoadResources()
        {
            if (flagLoadResource)
            {
                FSLogger.DebugC("Already loaded");
                return;
            }

            try
            {
                FSLogger.DebugC("LoadResources");
                // Each full path is this directory string concatenated directly with a DLL name
                // constant. The separator between them has to come from one of those two
                // constants.
                string dir = SHARED_LIB_PATH;
                FSLogger.DebugC("Load dll path : %s1", dir);
                AssemblyLoadContext.Default.LoadFromAssemblyPath($"{dir + RESOURCE_LOGIC_DLL}");
                FSLogger.DebugC("Load dll path : %s1", dir);
                AssemblyLoadContext.Default.LoadFromAssemblyPath($"{dir + TEXT_RESOURCE_DLL}");

                // The flag is set before Prepare runs. A failure inside Prepare therefore leaves
                // the assemblies marked as loaded, and Prepare is not retried on later calls.
                flagLoadResource = true;
                FSLogger.DebugC("resource load done");
                LoadResource();
            }
            catch (Exception e)
            {
                // Only the message is logged. The exception goes no further, so GetComponents
                // carries on and returns true.
                FSLogger.ErrorC("Exception: %s1", e.Message);
            }
        }

        /// <summary>
        /// Runs the resource helper's preparation once the assemblies are in the default context.
        /// Its exceptions are caught and logged here, so they never reach the handler in
        /// LoadResources and never reset the loaded flag.
        /// </summary>
        private void LoadResource()
        {
            try
            {
                ResourceSettingHelper.Prepare();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", e.Message);
            }
        }
    }
}
