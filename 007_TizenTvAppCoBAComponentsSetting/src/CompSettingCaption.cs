/*
 * Drives the caption accelerator. A single CaptionElement is rebuilt from the stored caption state
 * whenever that state, the TTS state, the subtitle signal or a show changes. Its enable state
 * follows the caption menu enable checker. Run subscribes to BPI events and to every update source
 * and forces an enable refresh, and OnExit removes the same subscriptions, so the two must stay
 * paired. Visibility is checked at most once per show cycle: a ShowDone event or a focus runs the
 * check, and only HideDone allows it to run again.
 */
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingCaption : CompSettingAcceleratorBase,
                                             IConfigIntListener,
                                             OnBPIListener,
                                             IEnableListener,
                                             ITvsSignalListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.caption";
        /// <summary>
        /// Set to true once visibility has been checked for the current show. HideDone resets it,
        /// so the next ShowDone or focus checks again.
        /// </summary>
        private bool updateVisibleByShowDone;


        public CompSettingCaption(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompSettingCaptionCache());

            CaptionCommon.CaptionOnOff captionOnOff = CaptionUtil.GetCurrentCaptionStatus();

            // Off maps to the Off UI type and any other state maps to On. settingEnable comes from
            // the base class.
            Elements = new Element[] {
                new CaptionElement(this, captionOnOff == CaptionCommon.CaptionOnOff.Off ? ResourceCaption.UIType.Off : ResourceCaption.UIType.On, settingEnable)
            };
            CurrentElement = Elements[0];
        }

        ~CompSettingCaption()
        {
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            BPIFactory.GetInstance().RegisterEvent(this);
            // Passing true forces UpdateEnable right after subscribing, so the enable state is
            // current before any change event arrives.
            RegisterUpdateHandler(true);
        }

        public override void OnExit()
        {
            base.OnExit();
            BPIFactory.GetInstance().UnregisterEvent(this);
            UnregisterUpdateHandler();
        }

        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.DebugC($"CompSettingCaption Event: {FSLogger.GetEnumName(e)}");
            if (e == BPIEvent.HideDone)
            {
                updateVisibleByShowDone = false;
            }
            else if (e == BPIEvent.ShowDone)
            {
                UpdateVisble();
            }
        }

        private void UpdateVisble()
        {
            FSLogger.DebugC("CompSettingCaption updateVisibleByShowDone: " + (updateVisibleByShowDone ? "T" : "F"));
            if (updateVisibleByShowDone)
            {
                return;
            }

            updateVisibleByShowDone = true;

            bool previousVisible = Visible;

            SetVisible();

            FSLogger.DebugC("CompSettingCaption previousVisible: " + (previousVisible ? "T" : "F") + ", Visible: " + (Visible ? "T" : "F"));
            // A visible component gets its element rebuilt. One that has just become hidden only
            // refreshes its item, and one that stays hidden is left alone. For example, visible
            // before and hidden now leads to UpdateItem.
            if (Visible)
            {
                UpdateCurrentElement();
            }
            else if (previousVisible != Visible)
            {
                UpdateItem();
            }
        }

        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
            // Focus reaches the same check as ShowDone, but the shared flag means only the first
            // of them in a show does the work.
            UpdateVisble();
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
        }

        public override bool WantToMaintainLastFocus()
        {
            return CheckMenuReturnType("accessibility-shortcuts");
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When the menu is disabled, the notice is shown and the selection is not reported to
            // KPI.
            if (CaptionCommon.ShowDisableInfomation())
            {
                return;
            }

            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            // Enum ToString gives the member name, so the result is CC_Off or CC_On.
            return "CC_" + CaptionUtil.GetCurrentCaptionStatus().ToString();
        }

        // public class function
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingCaption(parent, instanceId);
        }

        // override class function
        public override bool DefaultVisible()
        {
            // Visibility is recomputed instead of using a fixed default, so the result depends on
            // multi-view and on the subtitle-caption checker at the time of the call.
            SetVisible();
            return Visible;
        }

        public override void SetVisible()
        {
            if (CompSettingCommon.IsMultiViewOff() == false)
            {
                Visible = false;
                FSLogger.DebugC("Caption Visible false because of IsQuickSetting is false");
            }
            else
            {
                // Check Visibility.
                CompSettingVisibleChecker.SubtitleCaption e = CompSettingVisibleChecker.GetInstance().VisibilitySubtitleCaption();
                FSLogger.DebugC($"ESubtitleCaption: {FSLogger.GetEnumName(e)}");
                // The caption is visible only when the checker reports Caption or All. Any other
                // result hides it.
                if (e == CompSettingVisibleChecker.SubtitleCaption.Caption || e == CompSettingVisibleChecker.SubtitleCaption.All)
                {
                    Visible = true;
                }
                else
                {
                    Visible = false;
                }
            }
        }

        private void RegisterUpdateHandler(bool force)
        {
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.TTSState, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.SubtitleChanged, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.CAPTION_MENU_ID, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.CaptionOnOff, this);

            if (force)
            {
                UpdateEnable();
            }
        }

        private void UnregisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.TTSState, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.SubtitleChanged, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.CAPTION_MENU_ID, this);
            // Removes exactly the four subscriptions made in RegisterUpdateHandler. A key added
            // there must also be removed here.
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.CaptionOnOff, this);
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC($"OnCommonConfigChanged key : {FSLogger.GetEnumName(key)} /changedValue: {changedValue}");
            // Changes to both the TTS state and the caption on/off value arrive here and lead to
            // the same full rebuild.
            UpdateCurrentElement();
        }

        public void OnTvsSignalReceived(SignalType signal)
        {
            FSLogger.DebugC($"OnTvsSignalReceived signal: {FSLogger.GetEnumName(signal)}");
            if (signal == SignalType.SubtitleChanged)
            {
                UpdateCurrentElement();
            }
        }

        private void UpdateCurrentElement()
        {
            // No rebuild happens in standby or while the quick setting panel is not shown.
            // UpdateByOnShow later rebuilds from the current state.
            if (IsStandByMode())
            {
                FSLogger.DebugC("Skip update stand by powerstate");
                return;
            }
            if (CompSettingCommon.QuickSettingShowState() == false)
            {
                return;
            }
            CaptionCommon.CaptionOnOff captionOnOff = CaptionUtil.GetCurrentCaptionStatus();

            // The element is recreated rather than updated because CaptionElement only sets its UI
            // type in its constructor.
            Elements = new Element[] {
                new CaptionElement(this, captionOnOff == CaptionCommon.CaptionOnOff.Off ? ResourceCaption.UIType.Off : ResourceCaption.UIType.On, settingEnable)
            };

            CurrentElement = Elements[0];
            UpdateEnable();
            ReloadChild();
            UpdateAll();
        }

        public override string VoiceSelectCommandSid()
        {
            return "SID_CAPTION";
        }

        public override void UpdateEnable()
        {
            // Refreshes the checker's stored enable state first and then reads that cached value,
            // so the read sees the fresh result.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.CAPTION_MENU_ID);
            bool flagEnable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.CAPTION_MENU_ID, out flagEnable);
            SetEnableStatus(flagEnable);
        }

        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC($"key: {key}, changedValue: {(changedValue ? "T" : "F")}");
            // Enable changes from the checker skip the rebuild and only apply the new state.
            SetEnableStatus(changedValue);
        }

        public override void UpdateByOnShow()
        {
            // Rebuilds before the base show handling runs, subject to the standby and quick
            // setting checks.
            UpdateCurrentElement();
            base.UpdateByOnShow();
        }
    }
}
