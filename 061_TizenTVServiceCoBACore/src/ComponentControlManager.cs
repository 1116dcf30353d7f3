/*
 * Tracks which components have been disabled and by which application. Every matching component is
 * hidden on disable and shown again on enable. When an application terminates, each component it
 * disabled is re-enabled automatically, so a closed caller cannot leave a component hidden.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal sealed class ComponentControlManager : Singleton<ComponentControlManager>
    {
        /// <summary>
        /// Maps a component id to the id of the application that disabled it, with one entry per
        /// component.
        /// </summary>
        private Dictionary<string, string> disabledList = new Dictionary<string, string>();
        ComponentControlManager()
        {
            ApplicationManager.ApplicationTerminated += TerminateHandler;
            
        }

        ~ComponentControlManager()
        {
            ApplicationManager.ApplicationTerminated -= TerminateHandler;
            disabledList.Clear();
            disabledList = null;
        }

        public void MakeComponentDisable(string compId, string callerId)
        {
            // A second disable request is ignored, so the first caller stays recorded as the owner
            // and only its termination re-enables the component.
            if(disabledList.ContainsKey(compId))
            {
                FSLogger.InfoC("%s, Already disabled", compId);
                return;
            }

            disabledList.Add(compId, callerId);
            SetVisiblity(compId, false);
        }

        public void MakeComponentEnable(string compId, string callerId)
        {
            // Enabling does not compare callerId with the recorded owner, so any caller can undo a
            // disable.
            if(!disabledList.ContainsKey(compId))
            {
                FSLogger.InfoC("%s, Already enabled", compId);
                return;
            }
            disabledList.Remove(compId); 
            SetVisiblity(compId, true);
        }

        private void SetVisiblity(string compId, bool enable)
        {
            List<Component> list = new List<Component>();
            // Every component registered under compId is updated, so one id may toggle several
            // instances at once.
            AppListManager.GetInstance().GetComponents(compId, ref list);
            FSLogger.DebugC("%d items found", list.Count);
            foreach(Component comp in list)
            {
                comp.Visible = enable;
                comp.UpdateAll();
            }
        }

        private void TerminateHandler(object sender, ApplicationTerminatedEventArgs arg)
        {
            if (arg.ApplicationRunningContext == null)
            {
                FSLogger.ErrorC("ApplicationRunningContext error");
                return;
            }

            string terminatedId = arg.ApplicationRunningContext.ApplicationId;
            FSLogger.DebugC("Terminated app : %s", terminatedId);

            // Matching ids are collected first because removing from disabledList while
            // enumerating it would throw.
            List<string> enableList = new List<string>();
            foreach (var item in disabledList)
            {
                if(item.Value == terminatedId)
                {
                    enableList.Add(item.Key);
                }
            }
            foreach(string compId in enableList)
            {
                FSLogger.DebugC("Enable: %s", compId);
                disabledList.Remove(compId);
                SetVisiblity(compId, true);
            }
        }
    }
}
