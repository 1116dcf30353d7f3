/*
 * Drives the wizard's shared on-screen frame: the content layer where page layouts are swapped,
 * the fade animations between pages, the step indicator and a debug caption. A page change runs in
 * a fixed order. ChangeContentView records the outgoing and incoming layouts and StartPageMotion
 * starts a fade-out. Once AddMotion has registered the handlers, the end of that fade-out runs
 * OnViewFadeOutAniFinished, which removes the old layout, adds the new one, fades it in and can
 * show owner info for the page. UpdateStepIndicator marks steps as passed or skipped using the
 * checkedStep list that SetTotalStepCount sizes. Initialize must run first, since motionControl is
 * null until then.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Wizard.Core.Utils;

namespace Tizen.TV.Service.Wizard.Core
{
    internal class WizardViewManager : Singleton <WizardViewManager>
    {
        private WizardView view = new WizardView();
        private WizardMotionController motionControl = null;
        private bool registerMotionEvent = false;
        private Layout preView = null;
        private Layout currentView = null;
        /// <summary>
        /// Holds one flag per step, indexed from 0 to the total step count inclusive. A flag is
        /// true when that step was left by ordinary forward movement, and SetTotalStepCount keeps
        /// the length at count + 1.
        /// </summary>
        private List<bool> checkedStep = new List<bool>();

        public Tizen.NUI.Layer ContentLayer
        {
            get { return view.Contentlayer; }
        }

        public Layout RootView
        {
            get { return view.Rootlayout; }
        }

        public void Initialize()
        {
            FSLogger.Info();
            motionControl = new WizardMotionController();

            //register Event
            view.Rootlayout.TouchEvent += OnTouchEvent;
            view.Rootlayout.LayoutDirectionChanged += OnLayoutDirectionChanged;
            FSLogger.Info();
        }

        public void UpdateLayout()
        {
            view.Rootlayout.UpdateLayout();
        }
        public void StartPageMotion(bool opacityinit = true)
        {
            // Only starts the fade-out. The page swap and the fade-in follow from
            // OnViewFadeOutAniFinished when that animation ends.
            motionControl.ProcessFadeOut(true);
        }

        public void AddMotionEvent(EventHandler endFadeIn, EventHandler endFadeOut)
        {
            FSLogger.Info($"registerMotionEvent:{registerMotionEvent}");
            // The flag makes a second call a no-op until InitMotionEvent clears it, so the
            // handlers are added once per registration cycle.
            if (registerMotionEvent)
                return;

            FSLogger.Info("AddMotion start");
            //Add motion
            motionControl.AddMotion(endFadeIn, endFadeOut);
            // The caller's handlers are added before this class's own, and InitMotionEvent must be
            // given the same pair to remove them.
            motionControl.AddMotion(OnViewFadeInAniFinished, OnViewFadeOutAniFinished);
            registerMotionEvent = true;
        }

        public void InitMotionEvent(EventHandler endFadeIn, EventHandler endFadeOut)
        {
            FSLogger.Info($"registerMotionEvent:{registerMotionEvent}");
            // Removal runs only after a matching AddMotion; otherwise the method returns without
            // touching motionControl.
            if (!registerMotionEvent)
                return;

            FSLogger.Info("RemoveMotion start");
            //Remove motion
            motionControl.RemoveMotion(endFadeIn, endFadeOut);
            motionControl.RemoveMotion(OnViewFadeInAniFinished, OnViewFadeOutAniFinished);
            registerMotionEvent = false;
        }

        public void ChangeContentView(Layout from, Layout to)
        {
            FSLogger.Info($"Exchanged page layout. from:{from}, to:{to}");

            // Nothing is moved here; SwitchTopContentView swaps the stored layouts once the
            // fade-out finishes.
            preView = from;
            currentView = to;
        }

        public void InitContentView(Layout current)
        {
            FSLogger.Info($"set current page layout.{current}");

            // A null layout is reported and ignored, leaving currentView and the motion target
            // unchanged.
            if (current == null)
            {
                FSLogger.Exception(new Exception("PageLayout set to null !! It should be set by each PAGE developers !!"));
                return;
            }

            currentView = current;
            // The first page starts fully transparent so the first fade-in can bring it up. Here
            // the motion target is the top content layout, whereas SwitchTopContentView later
            // targets the page itself.
            current.Opacity = 0.0f;
            motionControl.SetView(view.ContentToplayout);
        }

        public void ControlObject(Components obj, ComponentControls control, string custom = "")
        {
            FSLogger.Info("control object");
            // Dispatches on the requested control. Only the text and colour set actions use
            // custom, and any other ComponentControls value does nothing.
            if (control == ComponentControls.Show)
            {
                view.Show(obj);
            }
            else if (control == ComponentControls.Hide)
            {
                view.Hide(obj);
            }
            else if (control == ComponentControls.CustomTextSet)
            {
                view.SetIndicatorCustomText(obj , custom);
            }
            else if (control == ComponentControls.CustomTextUnset)
            {
                view.UnSetIndicatorCustomText(obj);
            }
            else if (control == ComponentControls.CustomColorSet)
            {
                view.SetCustomColorPreset(obj , custom);
            }
            else if (control == ComponentControls.CustomColorUnset)
            {
                view.UnsetCustomColorPreset(obj);
            }
        }

        public void SetTotalStepCount(int cnt)
        {
            FSLogger.Info($"step count : {cnt}");

            view.SetTotalStepCount(cnt);

            // The first call creates cnt + 1 false entries. Later calls trim or pad the end so the
            // count is again cnt + 1, keeping the existing flags. Example: with 4 entries (cnt 3)
            // and a new cnt of 5, oldCount is 4 and the loop adds 2, giving 6 entries; going back
            // to cnt 3 then removes indices 5 and 4.
            if (checkedStep.Count == 0)
            {
                //init checkedStep
                for (int i = 0; i <= cnt; i++)
                {
                    checkedStep.Add(false);
                }
            }
            else if (cnt < checkedStep.Count - 1)
            {
                //remove
                FSLogger.Info("new cnt < old cnt");
                for (int i = checkedStep.Count - 1; i > cnt; i--)
                {
                    checkedStep.RemoveAt(i);
                }
            }
            else if(cnt > checkedStep.Count - 1)
            {
                //add
                FSLogger.Info("new cnt > old cnt");
                int oldCount = checkedStep.Count;
                for (int i = 0; i <= cnt - oldCount; i++)
                {
                    checkedStep.Add(false);
                }
            }

        }

        public void UpdateStepIndicator(int beforeStepNum, string beforePageName, int curStepNum, string curPageName)
        {
            FSLogger.Info($"beforeStepNum : {beforeStepNum}, beforePageName : {beforePageName}, curStepNum : {curStepNum}, curPageName : {curPageName}");

            // Staying on the same step only refreshes that step's number, except for step 0, which
            // is left untouched.
            if (beforeStepNum == curStepNum)
            {
                if(curStepNum != 0)
                    view.UpdateStepNumber((WizardView.StepMovingTypes)WizardView.StepMovingTypes.StepGoNext, curStepNum);

                return;
            }

            // A step number of -1 is placed one past the last step, so the arithmetic below treats
            // the move as forward or backward travel. Only one side is remapped, because if both
            // were -1 the method already returned above.
            if (curStepNum == -1)
            {
                curStepNum = WizardContext.GetInstance().TotalStepCount + 1;
            }
            else if (beforeStepNum == -1)
            {
                beforeStepNum = WizardContext.GetInstance().TotalStepCount + 1;
            }

            if (curStepNum - beforeStepNum > 0)
            {
                // After a jump or a start, intermediate steps keep their earlier state: those
                // flagged in checkedStep are shown as passed and the rest as skipped. The flags
                // themselves are not changed.
                if (WizardContext.GetInstance().LastDirection == PageMovingDirections.Jump ||
                    WizardContext.GetInstance().LastDirection == PageMovingDirections.Start)
                {
                    view.UpdateStepNumber((WizardView.StepMovingTypes)WizardView.StepMovingTypes.StepGoNext, beforeStepNum);

                    for (int i = 1; i < (curStepNum - beforeStepNum); i++)
                    {
                        if (checkedStep[beforeStepNum + i])
                        {
                            view.UpdateStepNumber((WizardView.StepMovingTypes)WizardView.StepMovingTypes.StepGoNext, beforeStepNum + i);
                        }
                        else
                        {
                            view.UpdateStepStatus((WizardView.StepMovingTypes)WizardView.StepMovingTypes.StepGoSkip, beforeStepNum + i);
                        }
                    }
                }
                else
                {
                    // On ordinary forward movement the departed step is marked passed once, and
                    // every step jumped over is cleared and shown as skipped. Example: moving from
                    // 2 to 5 flags step 2, unflags steps 3 and 4 and shows them as skipped, then
                    // updates step 5 below.
                    if (checkedStep[beforeStepNum] == false)
                    {
                        view.UpdateStepNumber((WizardView.StepMovingTypes)WizardView.StepMovingTypes.StepGoNext, beforeStepNum);
                        checkedStep[beforeStepNum] = true;
                    }

                    for (int i = 1; i < (curStepNum - beforeStepNum); i++)
                    {
                        checkedStep[beforeStepNum + i] = false;
                        view.UpdateStepStatus((WizardView.StepMovingTypes)WizardView.StepMovingTypes.StepGoSkip, beforeStepNum + i);
                    }
                }

                view.UpdateStepNumber((WizardView.StepMovingTypes)WizardView.StepMovingTypes.StepGoNext, curStepNum);
            }
            else if (curStepNum - beforeStepNum < 0)
            {
                // Moving backward only updates the step arrived at and leaves all flags unchanged.
                view.UpdateStepNumber((WizardView.StepMovingTypes)WizardView.StepMovingTypes.StepGoPrevious, curStepNum);
            }
        }

        public void SwitchTopContentView()
        {
            // Removal comes before adding, so only the incoming layout of this pair remains. The
            // motion controller is then pointed at the new page so the following fade-in animates
            // it.
            if (preView != null)
            {
                //Remove
                ContentLayer.Remove(preView);
            }

            if (currentView != null)
            {
                FSLogger.Info($"currentView :{currentView}");
                //Add
                ContentLayer.Add(currentView);
                motionControl.SetView(currentView);
            }
        }

        public void ShowEmptyBG()
        {
            FSLogger.Info();
            view.ShowEmptyBG();
        }

        private void OnLayoutDirectionChanged(object source, View.LayoutDirectionChangedEventArgs e)
        {
            FSLogger.Trace(source);
            FSLogger.Trace(e.LayoutDirection.ToString());
        }

        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            FSLogger.Trace(source);
            // Only the state of the first touch point is checked, and only to log the motion
            // state. Returning true reports the touch as consumed whatever its state.
            if (e.Touch.GetState(0) == Tizen.NUI.PointStateType.Up)
            {
                FSLogger.Trace("Up");
                FSLogger.Debug($"isOutToScreen:{motionControl.IsOutToScreen()}, isEnable:{motionControl.IsEnable()}");
            }

            return true;
        }

        private void OnViewFadeInAniFinished(object sender, EventArgs e)
        {
            FSLogger.Info("OnFadeInEnd");
        }

        private void OnViewFadeOutAniFinished(object sender, EventArgs e)
        {
            FSLogger.Info("OnFadeOutEnd");
            // Order matters here: the layouts are swapped while the old page is faded out, and
            // only then is the new one faded in.
            SwitchTopContentView();
            motionControl.ProcessFadeIn(true);

            // The info string is built even when debug display is off, but it is shown only when
            // WizardFeatureUtil.IsShowDebug returns true.
            string info = GetDeveloperInfo();
            if (WizardFeatureUtil.IsShowDebug())
                view.UpdateDeveloperInfo(info);
        }

        private string GetDeveloperInfo()
        {
            FSLogger.Info("GetDeveloperInfo");
            string curPage = WizardContext.GetInstance().CurrentPageName;
            var pageList = WizardPageManager.GetInstance().GetPageList();
            string devInfo = "";
            // Only the first page whose key equals the current page name is used. If none matches,
            // an error is logged and the empty string is returned.
            foreach (var page in pageList)
            {
                if (page.Key == curPage)
                {
                    DeveloperInfos info = new DeveloperInfos();
                    page.Value.DeveloperInfo(ref info);
                    // A page that leaves Owner empty falls back to the fixed table looked up by
                    // activity id. The result is shown only if an owner is present after that,
                    // formatted as main component, subcomponent and owner.
                    if (string.IsNullOrEmpty(info.Owner))
                    {
                        //set default Info
                        info = SetDefaultDeveloperInfo(page.Value.ActivityId);
                    }

                    if (!string.IsNullOrEmpty(info.Owner))
                    {
                        devInfo = "Debug:" + info.MainComponent + " > " + info.SubComponent + " (" + info.Owner + ")";
                    }
                    return devInfo;
                }
            }

            FSLogger.Error("invalid pageName:" + curPage);
            return devInfo;
        }

        private DeveloperInfos SetDefaultDeveloperInfo(string activityId)
        {
            FSLogger.Info("activityId:" + activityId);
            // Fixed lookup from activity id to owner and component names, using exact,
            // case-sensitive string comparison. An unknown id returns the DeveloperInfos as
            // freshly constructed, which GetDeveloperInfo shows only if its Owner is non-empty.
            DeveloperInfos info = new DeveloperInfos();
            if (activityId == "mobileoob-tv")
            {
                info.Owner = "dev.one";
                info.MainComponent = "TP_ConnectivityApp";
                info.SubComponent = "TP_EasySetup";
            }
            else if (activityId == "SystemSetupNetworkUG-efl")
            {
                info.Owner = "dev.one";
                info.MainComponent = "TP_ConnectivityApp";
                info.SubComponent = "TP_NetworkSettings";
            }
            else if (activityId == "wizard-setup-new")
            {
                info.Owner = "dev.two";
                info.MainComponent = "TP_CoreApp";
                info.SubComponent = "TP_WizardBasicPage";
            }
            else if (activityId == "wizard-terms")
            {
                info.Owner = "dev.three";
                info.MainComponent = "TP_CoreApp";
                info.SubComponent = "TP_DeviceDisclaimer";
            }
            else if (activityId == "ug-sso")
            {
                info.Owner = "dev.four";
                info.MainComponent = "TP_SSO";
                info.SubComponent = "TP_SSO";
            }
            else if (activityId == "channel-scan")
            {
                info.Owner = "dev.five";
                info.MainComponent = "TP_BroadcastApp";
                info.SubComponent = "TP_ChannelSearch";
            }
            else if (activityId == "provider-setup")
            {
                info.Owner = "dev.four";
                info.MainComponent = "TP_OnTV";
                info.SubComponent = "TP_OnTV";
            }
            else if (activityId == "wizard-dish")
            {
                info.Owner = "dev.six";
                info.MainComponent = "TP_ContentService";
                info.SubComponent = "TP_ContentService";
            }
            else if (activityId == "ug-custom-app")
            {
                info.Owner = "dev.seven";
                info.MainComponent = "TP_DOTNET_FirstScreen";
                info.SubComponent = "TP_DOTNET_FirstScreen";
            }
            else if (activityId == "mbr-new")
            {
                info.Owner = "dev.eight";
                info.MainComponent = "TP_CoreApp";
                info.SubComponent = "TP_MBR";
            }
            else if (activityId == "wizard-art")
            {
                info.Owner = "dev.nine";
                info.MainComponent = "TP_CoreApp";
                info.SubComponent = "TP_ArtApp";
            }
            else if (activityId == "ug-promotion-tv")
            {
                info.Owner = "dev.ten";
                info.MainComponent = "TP_CPPromotion";
                info.SubComponent = "TP_CPPromotion";
            }
            else if (activityId == "WASample1")
            {
                info.Owner = "dev.eleven";
                info.MainComponent = "TP_CPPromotion";
                info.SubComponent = "TP_CPPromotion";
            }

            return info;
        }

    }
}
