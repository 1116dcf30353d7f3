/*
 * Provides base classes for a settings page split into a view and a view model. ViewBase declares
 * the lifecycle, notification and focus members each view must supply. SettingPageViewBase adds
 * voice-guide state that decides when the page's item-count header is spoken.
 * SettingPageViewModelBase keeps a root tile and a list of observers, which it notifies newest
 * first.
 */
using System;
using Tizen.NUI;
using System.Collections.Generic;
using System.Linq;

using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using View = Tizen.NUI.BaseComponents.View;
using Tizen.TV.Service.CoBA.Common;

/**
 * A ModelView-View-Model (pseudo) class representation as a base class
 */

namespace Tizen.TV.App.Menu
{
    // Local definition of View, matching a framework that complies to ModelView-View-Model
    internal abstract class SettingPageViewBase : ViewBase
    {
        #region Properties

        /// <summary>
        /// While true, the next GetViewVoiceGuide call returns the header text instead of an empty
        /// string.
        /// </summary>
        private bool firstTTS = true;
        protected bool FirstTTS {
            get {
                return firstTTS;
            }
            set {
                // The setter stores the old value in the backup before overwriting it, even when
                // the new value is the same, so the backup always lags one assignment behind.
                firstTTSBackup = firstTTS;
                firstTTS = value;
                FSLogger.Info("firstTTS " + firstTTS + " firstTTSBackup " + firstTTSBackup);
            }
        }

        private bool firstTTSBackup = true;
        protected bool FirstTTSBackup {
            get {
                return firstTTSBackup;
            }
        }

        protected SettingListViewModel viewModel = null;

        protected bool Destroyed = false;

        #endregion
        public SettingPageViewBase(SettingListViewModel vm)
        {
            viewModel = vm;
        }


        #region  Override Methods abstracted in its parent
        public override void OnDestroy()
        {
            Destroyed = true;
            // These fields are written directly rather than through the setter, so both end up
            // true and the backup does not take the old value.
            firstTTS = true;
            firstTTSBackup = true;
        }

        public override void OnHide()
        {
            // Going through the setter here lets firstTTSBackup keep the value the flag had before
            // the page was hidden.
            FirstTTS = true;
        }

        public override bool TrySetFocus(bool defaultFocus, NSTile curr, bool selectFocusItem)
        {
            // Forwards to the subclass's SetFocus, so the optional parameters declared in ViewBase
            // end up there.
            return SetFocus(defaultFocus, curr, selectFocusItem);
        }

        public override bool IsFocusTileInView(NSTile focusTile)
        {
            return false;
        }
        #endregion

        #region New Methods to apply to its children

        public virtual void InitViewFocus(bool firstTTS)
        {
            // Skipping the setter when the value is unchanged keeps the backup from being
            // overwritten with that same value.
            if (FirstTTS != firstTTS)
            {
                FirstTTS = firstTTS;
            }
        }

        public virtual string GetViewFirstVoiceGuideHeadStr()
        {
            string str = "";
            if (viewModel != null)
            {
                // The header counts every item in the view model; with no view model it stays
                // empty.
                str += CommonUtil.GetTotalNumberStr(viewModel.GetAllItemsCount());
            }
            FSLogger.Info("first tts: " + str);
            return str;
        }

        public virtual string GetViewFirstVoiceGuideTailStr()
        {
            return "";
        }

        public string GetViewVoiceGuide()
        {
            FSLogger.Info($"{firstTTS} {firstTTSBackup} ReadFocusedItemAgain {TTSWrapper.ReadFocusedItemAgain}");
            bool resetFisrttts = false;
            // After a first read, firstTTS is false and the backup is still true, so with
            // ReadFocusedItemAgain set the header is read a second time. That call sets FirstTTS
            // to false again, which also makes the backup false, so a third call gets no header.
            if (TTSWrapper.ReadFocusedItemAgain && firstTTSBackup && !firstTTS)
            {
                FSLogger.Info("Reset first tts");
                resetFisrttts = true;
            }

            if (FirstTTS || resetFisrttts) {
                FirstTTS = false;
                return GetViewFirstVoiceGuideHeadStr();
            } else {
                // Setting false here also copies false into the backup, which stops the repeated
                // read in later calls.
                FirstTTS = false;
                return "";
            }
        }
        #endregion
    }

    // Local definition of View, matching a framework that complies to ModelView-View-Model
    internal abstract class ViewBase : IViewModelObserver
    {
        #region Abstract methods
        public abstract void OnNotify(PageViewModelEventArgs e);
        public abstract void CreateViews(object parent);
        public abstract void Start();
        public abstract void Stop(bool keepVM);
        public abstract void OnShow(bool withAni);
        public abstract void OnHide();
        public abstract void OnDestroy();
        public abstract void OnUpdate();

        public abstract bool TrySetFocus(bool defaultFocus, NSTile curr = null, bool selectFocusItem = false);

        public abstract bool SetFocus(bool defaultFocus, NSTile curr, bool selectFocusItem);

        public abstract bool IsFocusTileInView(NSTile focusTile);
        #endregion

    }

    internal class SettingPageViewModelBase : IModelObserver
    {
        #region Properties

        //  a "root" tile of a "tiled" view, in which the whole heirarchy of the tile manages the GUI
        protected NSTile RootTile { get; set; } = null;

        #endregion

        #region Methods to be overriden in its children

        public virtual void SetRoot(NSTile rootTile)
        {
            RootTile = rootTile;
        }

        public virtual NSTile GetRoot()
        {
            return RootTile;
        }
        #endregion

        #region Observer
        public void AddObserver(IViewModelObserver observer)
        {
            // Null observers and duplicate registrations are ignored, so each observer is notified
            // at most once per Notify.
            if (observer != null && !observers.Contains(observer))
            {
                observers.Add(observer);
            }
        }

        public void RemoveObserver(IViewModelObserver observer)
        {
            if (observers.Contains(observer))
            {
                observers.Remove(observer);
            }
        }

        // Notify methods
        protected void Notify(PageViewModelEventArgs e)
        {
            // reverse the order of iteration in case there are dependents that might be
            // deleted in the Notifying process
            List<IViewModelObserver> revOrderObserver = new List<IViewModelObserver>(observers);
            // Iterating over a copy lets an observer remove itself or others during OnNotify
            // without changing the list being walked. The most recently added observer is notified
            // first.
            revOrderObserver.Reverse();
            revOrderObserver.ForEach(o => { if (o != null) o.OnNotify(e); });
           
            return;
        }

        /// <summary>
        /// Model events are ignored here unless a subclass overrides this method.
        /// </summary>
        public virtual void OnNotify(PageModelEventArgs args)
        {
        }

        protected List<IViewModelObserver> observers = new List<IViewModelObserver>();
        #endregion
    }
}
