/*
 * Manages two ImageTextRIS panels that share one full-size area and take turns being the visible
 * one. Init builds the area, both panels and three animations. CreateRIS then loads new data into
 * whichever panel is not on screen and swaps the currentShowRIS and priviewShowRIS roles, so the
 * next ShowRIS, HideRIS or SwitchRIS acts on the freshly bound panel while the other serves as the
 * outgoing one. Each of those entry points first stops any running animation and applies its end
 * state, and each keeps CurrentState.IsRISShowing in step. Destroy releases the animations, the
 * panels and the area, in that order.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// RISManager
    /// </summary>
    internal class RISManager
    {
        /// <summary>
        /// Parent layout received in Init; Destroy does not dispose it, only the component added to
        /// it.
        /// </summary>
        private Layout RISAreaLayout = null;
        /// <summary>
        /// Container for both panels, sized to fill the parent so either panel can be placed
        /// anywhere inside it.
        /// </summary>
        private ComponentBase RISAreaComponent = null;

        /// <summary>
        /// The two physical panels, created once in Init and never replaced; the role fields below
        /// only point at them.
        /// </summary>
        private ImageTextRIS currentRIS = null;
        private ImageTextRIS previousRIS = null;

        /// <summary>
        /// Animation players created once by CreateAnimation and reused for every show, hide and
        /// switch; SetAnimation points each one at a panel.
        /// </summary>
        private RISHideAnimation hideAnimation = null;
        private RISShowAnimation showAnimation = null;
        private RISSwitchAnimation switchAnimation = null;

        /// <summary>
        /// Role references: currentShowRIS is the panel that show, hide and switch act on, and
        /// priviewShowRIS is the other one. Both stay null until the first CreateRIS, so UpdateRIS,
        /// UpdateRISPreview and ShowMovingPositioner need CreateRIS to have run first.
        /// </summary>
        private ImageTextRIS currentShowRIS = null;
        private ImageTextRIS priviewShowRIS = null;

        public void Init(Layout parent)
        {
            RISAreaLayout = parent;
            RISAreaComponent = new ComponentBase();
            RISAreaComponent.WidthResizePolicy = ResizePolicyType.FillToParent;
            RISAreaComponent.HeightResizePolicy = ResizePolicyType.FillToParent;

            RISAreaLayout.Add(RISAreaComponent);

            // The names RIS_1 and RIS_2 are what the log lines print to tell the alternating
            // panels apart.
            currentRIS = new ImageTextRIS();
            currentRIS.Name = "RIS_1";
            previousRIS = new ImageTextRIS();
            previousRIS.Name = "RIS_2";
            // Only the second panel is hidden up front; the first stays as created until CreateRIS
            // hides it while binding.
            previousRIS.Hide();

            currentRIS.Create(RISAreaComponent);
            previousRIS.Create(RISAreaComponent);

            // The animations exist from here on but are tied to no panel until SetAnimation is
            // called.
            CreateAnimation();
        }

        public void Destroy()
        {
            FSLogger.Info("Destroy", "Destroy", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 52);
            // Animations go first so none can keep driving a panel or call back into one after it
            // is disposed; DestroyAnimation also unsubscribes the Finished handlers.
            DestroyAnimation();

            EraseUtil.DisposeAndEraseLayout<ImageTextRIS>(ref currentRIS);
            EraseUtil.DisposeAndEraseLayout<ImageTextRIS>(ref previousRIS);

            EraseUtil.DisposeAndEraseLayout<ImageTextRIS>(ref currentShowRIS);
            EraseUtil.DisposeAndEraseLayout<ImageTextRIS>(ref priviewShowRIS);

            EraseUtil.DisposeAndErase<ComponentBase>(ref RISAreaComponent);
        }

        /// <summary>
        /// Prepares new content without showing it. Trace: the first call finds currentShowRIS
        /// null, takes the else branch and binds currentRIS. The second finds currentShowRIS ==
        /// currentRIS and binds previousRIS. The third is back in the else branch. The newly bound
        /// panel is hidden with RISHide so a later ShowRIS or SwitchRIS can reveal it.
        /// </summary>
        public void CreateRIS(RISData data, int positionY)
        {
            FSLogger.InfoC("CreateRIS. [%s1]", 
                9999999, 9999999, 9999999, 9999999, 9999999,
                data.risText, null, null, null, null,
                9999999, 9999999, 9999999, 9999999, 9999999,
                "CreateRIS", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 66);

            // The panel on screen is left untouched so a later switch animation can still animate
            // it out as the outgoing panel.
            if (currentShowRIS == currentRIS)
            {
                previousRIS.BindData(data, positionY);
                previousRIS.RISHide();

                currentShowRIS = previousRIS;
                priviewShowRIS = currentRIS;
            }
            else
            {
                currentRIS.BindData(data, positionY);
                currentRIS.RISHide();

                currentShowRIS = currentRIS;
                priviewShowRIS = previousRIS;
            }

            FSLogger.InfoC("currentShowRIS: [%s1]", 
                9999999, 9999999, 9999999, 9999999, 9999999,
                currentShowRIS.Name, null, null, null, null,
                9999999, 9999999, 9999999, 9999999, 9999999,
                "CreateRIS", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 82);

        }

        /// <summary>
        /// Rebinds the panel already in the shown role in place, without swapping roles or changing
        /// visibility; it throws a NullReferenceException if CreateRIS has not run.
        /// </summary>
        public void UpdateRIS(RISData data, int positionY)
        {
            FSLogger.InfoC("UpdateRIS. [%s1] [%d2]",
                9999999, positionY, 9999999, 9999999, 9999999,
                data.risText, null, null, null, null,
                9999999, 9999999, 9999999, 9999999, 9999999,
                "UpdateRIS", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 86);

            currentShowRIS.BindData(data, positionY);

            FSLogger.InfoC("currentShowRIS: [%s1]",
                9999999, 9999999, 9999999, 9999999, 9999999,
                currentShowRIS.Name, null, null, null, null,
                9999999, 9999999, 9999999, 9999999, 9999999,
                "UpdateRIS", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 88);
        }

        public void UpdateRISPreview(string menuId, string itemIndex)
        {
            FSLogger.InfoC("UpdateRISPreview: [%s1]", 
                9999999, 9999999, 9999999, 9999999, 9999999,
                menuId, null, null, null, null,
                9999999, 9999999, 9999999, 9999999, 9999999,
                "UpdateRISPreview", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 92);

            // Needs both role references, which CreateRIS always sets together; before the first
            // CreateRIS this call throws.
            priviewShowRIS.UpdateRISPreview(menuId,itemIndex);
            currentShowRIS.UpdateRISPreview(menuId, itemIndex);
        }

        public void ShowMovingPositioner()
        { 
            FSLogger.InfoC("ShowMovingPositioner", 
                9999999, 9999999, 9999999, 9999999, 9999999,
                null, null, null, null, null,
                9999999, 9999999, 9999999, 9999999, 9999999,
                "ShowMovingPositioner", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 98);
            currentShowRIS.ShowMovingPositioner();
        }
        /// <summary>
        /// Reveals the shown panel. The guard lets it through only when the panel exists, reports
        /// IsHide true and reports IsVisible true. A panel that is already showing is left alone,
        /// so repeated calls do not restart the animation.
        /// </summary>
        public void ShowRIS()
        {
            FSLogger.InfoC("PlayShowRISAnimation.", 
                9999999, 9999999, 9999999, 9999999, 9999999,
                null, null, null, null, null,
                9999999, 9999999, 9999999, 9999999, 9999999,
                "ShowRIS", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 104);

            // Stopping first applies the end state of any running show, hide or switch, so this
            // call starts from a settled panel rather than from mid-animation values.
            TryStopAnimation();

            if (currentShowRIS == null || !currentShowRIS.IsHide() || (!currentShowRIS.IsVisible()))
            {
                FSLogger.InfoC("Skip.", 
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    null, null, null, null, null,
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    "ShowRIS", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 110);
                return;
            }

            FSLogger.InfoC("currentShowRIS: [%s1]", 
                9999999, 9999999, 9999999, 9999999, 9999999,
                currentShowRIS.Name, null, null, null, null,
                9999999, 9999999, 9999999, 9999999, 9999999,
                "ShowRIS", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 113);

            // RISShow runs in both branches; with animation support the show animation is then set
            // on the same panel.
            if (GUIConfig.SupportAnimation)
            {
                currentShowRIS.RISShow();
                showAnimation.SetAnimation(currentShowRIS);
            }
            else
            {
                currentShowRIS.RISShow();
            }
            // Set only on the path that actually shows; the skip path above leaves the flag as it
            // was.
            CurrentState.IsRISShowing = true;
        }

        /// <summary>
        /// Hides the shown panel; pass false to hide at once even when animations are supported.
        /// </summary>
        public void HideRIS(bool animation = true)
        {
            FSLogger.InfoC("PlayHideRISAnimation.", 
                9999999, 9999999, 9999999, 9999999, 9999999,
                null, null, null, null, null,
                9999999, 9999999, 9999999, 9999999, 9999999,
                "HideRIS", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 129);
            
            TryStopAnimation();

            // Nothing to do when no panel has been bound yet or it is already hidden, so repeated
            // calls are harmless.
            if (currentShowRIS == null || currentShowRIS.IsHide())
            {
                FSLogger.InfoC("Skip.", 
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    null, null, null, null, null,
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    "HideRIS", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 135);
                return;
            }

            FSLogger.InfoC("currentShowRIS: [%s1]", 
                9999999, 9999999, 9999999, 9999999, 9999999,
                currentShowRIS.Name, null, null, null, null,
                9999999, 9999999, 9999999, 9999999, 9999999,
                "HideRIS", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 139);

            // With animation the panel stays on screen until the hide animation's Finished event
            // reaches OnHideAnimationFinished, which calls RISHide and resets Opacity to 1.
            if (animation && GUIConfig.SupportAnimation)
            {
                hideAnimation.SetAnimation(currentShowRIS);
            }
            else
            {
                currentShowRIS.RISHide();
            }
            // The flag turns false at once, even while the hide animation is still running.
            CurrentState.IsRISShowing = false;
        }

        /// <summary>
        /// Brings in the panel bound by the last CreateRIS and removes the one in the
        /// priviewShowRIS role; direction is passed only to the switch animation.
        /// </summary>
        public void SwitchRIS(RISAnimationDirection direction)
        {
            FSLogger.InfoC("PlaySwitchRISAnimation.", 
                9999999, 9999999, 9999999, 9999999, 9999999,
                null, null, null, null, null,
                9999999, 9999999, 9999999, 9999999, 9999999,
                "SwitchRIS", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 154);

            TryStopAnimation();

            if (currentShowRIS == null)
            {
                FSLogger.InfoC("Skip.", 
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    null, null, null, null, null,
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    "SwitchRIS", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 160);
                // The preview panel is only touched when one has been bound.
                if (priviewShowRIS != null)
                {
                    priviewShowRIS.RISHide();
                    priviewShowRIS.Opacity = 1.0f;
                }
                return;
            }
            // When the shown panel is not visible there is nothing to animate. The outgoing panel
            // is hidden and both opacities are set back to 1, the same end state the animation
            // handlers leave, and IsRISShowing is not changed.
            if (!currentShowRIS.IsVisible())
            {
                FSLogger.InfoC("Skip.", 
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    null, null, null, null, null,
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    "SwitchRIS", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 167);
                priviewShowRIS.RISHide();
                priviewShowRIS.Opacity = 1.0f;

                currentShowRIS.Opacity = 1.0f;
                return;
            }

            FSLogger.InfoC("currentShowRIS: [%s1]", 
                9999999, 9999999, 9999999, 9999999, 9999999,
                currentShowRIS.Name, null, null, null, null,
                9999999, 9999999, 9999999, 9999999, 9999999,
                "SwitchRIS", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 175);

            // The incoming panel is shown before the animation starts; OnSwitchAnimationFinished
            // later hides the panel the animation reports in destroyRIS and resets its Opacity.
            if (GUIConfig.SupportAnimation)
            {
                currentShowRIS.RISShow();
                switchAnimation.SetAnimation(priviewShowRIS, currentShowRIS, direction);
            }
            else
            {
                priviewShowRIS.RISHide();
                currentShowRIS.RISShow();
            }
            // Set on both the animated and the immediate path, but not on the skip paths above.
            CurrentState.IsRISShowing = true;
        }

        /// <summary>
        /// Public entry to TryStopAnimation, for callers that need the panels settled without
        /// starting a new transition.
        /// </summary>
        public void StopAllAnimation()
        { 
            FSLogger.InfoC("Stop All Animation", 
                9999999, 9999999, 9999999, 9999999, 9999999,
                null, null, null, null, null,
                9999999, 9999999, 9999999, 9999999, 9999999,
                "StopAllAnimation", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 193);
            TryStopAnimation();
        }

        /// <summary>
        /// Each animation is created only when its field is null. A second call logs an error and
        /// keeps the existing instance instead of subscribing a second Finished handler.
        /// </summary>
        private void CreateAnimation()
        {
            if (hideAnimation != null)
            {
                FSLogger.ErrorC("hideAnimation aleady created.", 
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    null, null, null, null, null,
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    "CreateAnimation", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 201);
            }
            else
            {
                // Show and hide are constructed with 500 and the switch with 1000, twice as long.
                hideAnimation = new RISHideAnimation(500);
                hideAnimation.Finished += OnHideAnimationFinished;
            }

            if (showAnimation != null)
            {
                FSLogger.ErrorC("showAnimation aleady created.", 
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    null, null, null, null, null,
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    "CreateAnimation", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 211);
            }
            else
            {
                showAnimation = new RISShowAnimation(500);
                showAnimation.Finished += OnShowAnimationFinished;
            }

            if (switchAnimation != null)
            {
                FSLogger.ErrorC("switchAnimation aleady created.", 
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    null, null, null, null, null,
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    "CreateAnimation", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 221);
            }
            else
            {
                switchAnimation = new RISSwitchAnimation(1000);
                switchAnimation.Finished += OnSwitchAnimationFinished;
            }
            FSLogger.InfoC("RIS Animation Init Finished.", 
                9999999, 9999999, 9999999, 9999999, 9999999,
                null, null, null, null, null,
                9999999, 9999999, 9999999, 9999999, 9999999,
                "CreateAnimation", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 228);
        }

        /// <summary>
        /// Mirror of CreateAnimation: for each animation the basic curve is released, the Finished
        /// handler is unsubscribed and the instance is disposed through EraseUtil. A null field
        /// only logs an error.
        /// </summary>
        private void DestroyAnimation()
        {
            if (hideAnimation == null)
            {
                FSLogger.ErrorC("hideAnimation aleady destoryed.", 
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    null, null, null, null, null,
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    "DestroyAnimation", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 234);
            }
            else
            {
                hideAnimation.DestoryBasicCurve();
                // Unsubscribing before disposal keeps a late Finished event from reaching the
                // manager.
                hideAnimation.Finished -= OnHideAnimationFinished;
                EraseUtil.DisposeAndEraseAni<RISHideAnimation>(ref hideAnimation);
            }

            if (showAnimation == null)
            {
                FSLogger.ErrorC("showAnimation aleady destoryed.", 
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    null, null, null, null, null,
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    "DestroyAnimation", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 245);
            }
            else
            {
                showAnimation.DestoryBasicCurve();
                showAnimation.Finished -= OnShowAnimationFinished;
                EraseUtil.DisposeAndEraseAni<RISShowAnimation>(ref showAnimation);
            }

            if (switchAnimation == null)
            {
                FSLogger.ErrorC("switchAnimation aleady destoryed.", 
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    null, null, null, null, null,
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    "DestroyAnimation", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 256);
            }
            else
            {
                switchAnimation.DestoryBasicCurve();
                switchAnimation.Finished -= OnSwitchAnimationFinished;
                EraseUtil.DisposeAndEraseAni<RISSwitchAnimation>(ref switchAnimation);
            }
        }

        /// <summary>
        /// Interrupts any playing animation and makes its end state take effect at once. Each
        /// playing animation is stopped and cleared, and its Finished handler is called directly
        /// with null EventArgs. The handlers never read the EventArgs, so the hidden panel and
        /// Opacity 1 are applied just as on normal completion.
        /// </summary>
        private void TryStopAnimation()
        {
            // Without animation support nothing is ever played, so there is nothing to stop.
            if (!GUIConfig.SupportAnimation)
            {
                return;
            }

            if (showAnimation != null && showAnimation.State == Animation.States.Playing)
            {
                FSLogger.InfoC("showAnimation is going", 
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    null, null, null, null, null,
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    "TryStopAnimation", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 274);
                showAnimation.Stop();
                showAnimation.Clear();
                OnShowAnimationFinished(showAnimation, null);
            }

            if (hideAnimation != null && hideAnimation.State == Animation.States.Playing)
            {
                FSLogger.InfoC("hideAnimation is going", 
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    null, null, null, null, null,
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    "TryStopAnimation", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 282);
                hideAnimation.Stop();
                hideAnimation.Clear();
                OnHideAnimationFinished(hideAnimation, null);
            }

            if (switchAnimation != null && switchAnimation.State == Animation.States.Playing)
            {
                FSLogger.InfoC("switchAnimation is going", 
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    null, null, null, null, null,
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    "TryStopAnimation", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 290);
                switchAnimation.Stop();
                switchAnimation.Clear();
                OnSwitchAnimationFinished(switchAnimation, null);
                // After an interrupted switch the shown panel is hidden too; callers that go on,
                // such as SwitchRIS, call RISShow on it themselves.
                currentShowRIS?.RISHide();
            }
        }

        private void OnShowAnimationFinished(object sender, EventArgs e)
        { 
        }

        private void OnHideAnimationFinished(object sender, EventArgs e)
        {
            FSLogger.InfoC("OnHideAnimationFinished.", 
                9999999, 9999999, 9999999, 9999999, 9999999,
                null, null, null, null, null,
                9999999, 9999999, 9999999, 9999999, 9999999,
                "OnHideAnimationFinished", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 305);

            // The sender carries the panel it animated in hideRIS, so the handler acts on that
            // panel even if CreateRIS has swapped the roles since.
            if (sender is RISHideAnimation hideAni)
            {
                FSLogger.InfoC("hideRIS: [%s1]", 
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    hideAni.hideRIS.Name, null, null, null, null,
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    "OnHideAnimationFinished", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 309);

                hideAni.hideRIS.RISHide();
                // Opacity goes back to 1 so the next reuse of this panel starts fully opaque.
                hideAni.hideRIS.Opacity = 1.0f;
            }
        }

        private void OnSwitchAnimationFinished(object sender, EventArgs e)
        {
            FSLogger.InfoC($"OnSwitchAnimationFinished. {sender}", 
                9999999, 9999999, 9999999, 9999999, 9999999,
                null, null, null, null, null,
                9999999, 9999999, 9999999, 9999999, 9999999,
                "OnSwitchAnimationFinished", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 316);
            if (sender is RISSwitchAnimation swtichAni)
            {
                FSLogger.InfoC("destroyRIS: [%s1]", 
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    swtichAni.destroyRIS.Name, null, null, null, null,
                    9999999, 9999999, 9999999, 9999999, 9999999,
                    "OnSwitchAnimationFinished", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/PageNavigator/RIS/RISManager.cs", 319);
                 
                // The panel in destroyRIS is hidden and reset to Opacity 1 so it can be bound and
                // shown again after a later CreateRIS swaps the roles.
                swtichAni.destroyRIS.RISHide();
                swtichAni.destroyRIS.Opacity = 1.0f;
            }
        }

    }
}
