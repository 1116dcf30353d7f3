using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// The suggestion cards of the first page: each SuggestionData item has a checker that decides whether its card
    /// shows; a card appears once (its appearance time is kept), disappears when selected or when it expires, and the
    /// checkers' state is kept in ConfigFile.SUGGESTION_DATA_FILE across launches.
    /// </summary>
    internal class SuggestionManager : SingletonObj
    {
        private bool loaded;

        /// <summary>True when at least one card is to be shown on the first page.</summary>
        public static bool IfShow()
        {
            SuggestionManager manager = Singleton.Resolve<SuggestionManager>();
            return manager != null && manager.GetSuggestions().Count > 0;
        }

        /// <summary>The background picture of the idx-th card (the pictures repeat after IMAGE_MAX_NUM).</summary>
        public static string GetCardImagePath(int idx)
        {
            return DB.PATH_ROOT + "shared/res/settings_suggestion_card_" + (idx % SuggestionData.IMAGE_MAX_NUM + 1) + ".webp";
        }

        /// <summary>Loads the kept checker state and the card texts.</summary>
        public void InitData()
        {
            if (!loaded)
            {
                loaded = true;
                Load();
            }
            OnLanguageChanged();
        }

        /// <summary>Runs every checker (first page creation).</summary>
        public void Init()
        {
            InitData();
            foreach (SuggestionItem item in SuggestionData.SuggestionSet.Values)
            {
                item.checker.show = item.checker.Check();
            }
        }

        public void UpdateForFirstPageUpdate()
        {
            Init();
            Save();
        }

        public void OnLanguageChanged()
        {
            foreach (SuggestionItem item in SuggestionData.SuggestionSet.Values)
            {
                item.UpdateMessage();
            }
        }

        /// <summary>The cards now shown start their lifetime now (a card keeps its first appearance).</summary>
        public void SetAppearanceTime()
        {
            DateTimeOffset now = DateTimeOffset.Now;
            foreach (SuggestionItem item in SuggestionData.SuggestionSet.Values.Where(i => i.checker.show))
            {
                item.checker.UpdateAppearance(now);
            }
            Save();
        }

        /// <summary>A selected card is not shown again.</summary>
        public void CardSelected(string menuID)
        {
            if (menuID != null && SuggestionData.SuggestionSet.TryGetValue(menuID, out SuggestionItem item))
            {
                item.checker.deleted = true;
                item.checker.show = false;
                Save();
            }
        }

        /// <summary>The cards to show, in check order, then in card order.</summary>
        public List<SuggestionCard> GetSuggestions()
        {
            return SuggestionData.SuggestionSet.Values
                .Where(i => i.checker.SimplyCheckShow())
                .OrderBy(i => i.checkSequence).ThenBy(i => i.sequence)
                .Select(i => new SuggestionCard { menuID = i.menuID, message = i.checker.message })
                .ToList();
        }

        private void Load()
        {
            try
            {
                if (!File.Exists(ConfigFile.SUGGESTION_DATA_FILE))
                {
                    return;
                }
                CheckerStatus status = JsonSerializer.Deserialize<CheckerStatus>(File.ReadAllText(ConfigFile.SUGGESTION_DATA_FILE));
                foreach (ConditionChecker kept in status?.checkers ?? new List<ConditionChecker>())
                {
                    if (kept?.id != null && SuggestionData.SuggestionSet.TryGetValue(kept.id, out SuggestionItem item))
                    {
                        item.checker.CopyFrom(kept);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Suggestions not read: " + e.Message);
            }
        }

        private void Save()
        {
            try
            {
                var status = new CheckerStatus { checkers = SuggestionData.SuggestionSet.Values.Select(i => i.checker).ToList() };
                File.WriteAllText(ConfigFile.SUGGESTION_DATA_FILE, JsonSerializer.Serialize(status));
            }
            catch (Exception e)
            {
                FSLogger.Error("Suggestions not kept: " + e.Message);
            }
        }
    }
}
