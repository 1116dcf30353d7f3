/*
 * Reports which quick-setting component the user picked to the context-aware service, as JSON
 * holding the group, the class ID and that ID's index in the last supplied list. Init must run
 * first to obtain the service, UpdateList sets the shared static list that positions come from,
 * and FinalizeService shuts the service down. Every public method returns early when the feature
 * flag, read once when the type loads, is false.
 */
using System;
using Tizen.TV.ContextAware;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.Config;
using System.Text.Json;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    
    public sealed class CompSettingContextAwareManager : Singleton<CompSettingContextAwareManager>
    {
        private static IContextAwareAPI ContextAware;

        private readonly string QuickSetting_CAFGroup = "QuickSetting";

        private static List<string> classIdList = new List<string>();

        private static bool isCAFEnabled = system_info.GetCustomBoolean("com.quavilor/featureconf/contextaware.service_enable");

        public void Init()
        {
            FSLogger.DebugC("Init");

            if (isCAFEnabled == false){
                return;
            }

            ContextAware = ContextAwareAPI.GetInstance();
            // If no instance is returned, the null-conditional calls here and below are skipped.
            ContextAware?.IntializeService();
        }

        
        /// <summary>
        /// With a list of "A" and "B" and a component ID of "B", pos is 1; an ID absent from the
        /// list gives -1 and nothing is written.
        /// </summary>
        public void MarkSelectedToCAF(Component comp)
        {
            if (isCAFEnabled == false){
                return;
            }   
            if (comp == null){
                return;
            }
            
            SelectedMenuItem menuItem = new SelectedMenuItem
            {
                group = QuickSetting_CAFGroup,
                id = comp.ClassID,
                pos = GetPos(comp.ClassID)
            };
            
            if(menuItem.pos == -1){
                FSLogger.Debug("Wrong posistion");
            }else{
                
                var jsonSelectedData = JsonSerializer.Serialize(menuItem);

                ContextAware?.WriteSelectedItem(jsonSelectedData);
            }
            
        }

        private int GetPos(string id){
            // Keeps positions at -1 if UpdateList was given null.
            if(classIdList == null){
                return -1;
            }
            return classIdList.IndexOf(id);
        }
        
        public void FinalizeService()
        {
            FSLogger.Debug("FinalizeService");

            if (isCAFEnabled == false){
                return;
            }

            ContextAware?.FinalizeService();
        }

        public void UpdateList(List<string> compList){
            FSLogger.DebugC("UpdateList");
            if (isCAFEnabled == false){
                return;
            }
            // Stores the caller's list reference, so later changes the caller makes to that list
            // change the positions reported.
            classIdList = compList;
        }

    public class SelectedMenuItem
    {
        public string group { get; set; }
        public string id { get; set; }
        public int pos { get; set; }
    }
        
    }
}
