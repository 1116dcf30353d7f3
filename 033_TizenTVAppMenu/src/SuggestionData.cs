/*
 * Holds the shared state and base rules for suggestion cards. ConditionChecker keeps a card's
 * flags, its first-appearance time and its expiry window. Its Check applies the deleted, expired
 * and age gates that subclasses run first. UpdateAppearance stamps the first appearance only once,
 * and Expired measures elapsed whole days from that stamp against expireDays. SuggestionItem ties
 * a menu ID and a string id to one checker and builds its message. RequestUpdateUI queues a view
 * refresh through FSEventManager.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.TV.App.Menu
{
    internal class SuggestionDefine
    {
        /// <summary>
        /// Both values are day counts, compared against the whole-day difference computed in
        /// Expired.
        /// </summary>
        public static readonly int FOUR_MONTHS_DAYS = 120; //4*30
        public static readonly int ONE_MONTH_DAYS = 30;

        public SuggestionDefine()
        { }
    }

    internal class ConditionChecker
    {
        public DateTimeOffset appearance { get; set; }
        public bool needCheck { get; set; }
        public bool dynamic { get; set; }
        public bool show { get; set; }
        public bool deleted { get; set; }
        public bool expired { get; set; }
        public string id { get; set; } = string.Empty;
        public string message { get; set; } = string.Empty;

        /// <summary>
        /// Default expiry window; subclasses overwrite it in their constructors.
        /// </summary>
        public int expireDays = SuggestionDefine.FOUR_MONTHS_DAYS;

        private string? myName;
        /// <summary>
        /// Runtime type name of the concrete subclass, computed once and used as the log prefix.
        /// </summary>
        protected string MyName
        {
            get
            {
                if (myName == null)
                {
                    myName = GetType().Name;
                }

                return myName;
            }
        }

        public ConditionChecker()
        { }

        /// <summary>
        /// expireDays and the cached name are not copied, so the receiver keeps its own expiry
        /// window.
        /// </summary>
        public void CopyFrom(ConditionChecker item)
        {
            needCheck = item.needCheck;
            dynamic = item.dynamic;
            show = item.show;
            deleted = item.deleted;
            expired = item.expired;
            appearance = item.appearance;
            id = item.id;
            message = item.message;
        }

        /// <summary>
        /// A default DateTimeOffset means "never appeared". Only the first call stamps the time and
        /// sets show; later calls keep the original stamp, so expiry is measured from the first
        /// appearance.
        /// </summary>
        public void UpdateAppearance(DateTimeOffset datetime)
        {
            DateTimeOffset emptyDateTime = new DateTimeOffset();

            if (emptyDateTime.Equals(appearance))
            {
                FSLogger.Info("Update Appearance for [" + id + "] " + datetime.ToString());
                appearance = datetime;
                show = true;
            }
            else
            {
                FSLogger.Info("Appearance [" + id + "]" + appearance.ToString());
            }
        }
        /// <summary>
        /// Returning true means only that no base rule hides the card; show is left as it was for
        /// the subclass to set. The result of Expired() is latched into expired so later calls stop
        /// early.
        /// </summary>
        public virtual bool Check()
        {
            if (deleted)
            {
                FSLogger.Info(MyName + " " + id + " deleted");
                show = false;
                return show;
            }

            if (expired)
            {
                FSLogger.Info(MyName + " " + id + " expired");
                show = false;
                return show;
            }

            if (Expired())
            {
                expired = true;
                show = false;
                return show;
            }

            return true;
        }

        /// <summary>
        /// Uses the stored flags only and does not recompute age; a shown card already marked
        /// expired is turned off.
        /// </summary>
        public virtual bool SimplyCheckShow()
        {
            if (deleted)
            {
                FSLogger.Info(MyName + " " + id + " deleted");
                show = false;
                return show;
            }

            if (show && expired)
            {
                FSLogger.Info(MyName + " " + id + " expired");
                show = false;
            }

            return show;
        }

        public virtual bool Expired()
        {
            DateTimeOffset emptyDateTime = new DateTimeOffset();

            if (emptyDateTime.Equals(appearance))
            {
                FSLogger.Info(MyName + " " + id + " never appeared");
                return false;
            }

            // Days truncates to whole days. With expireDays 30, an age of 30 days 23 hours gives
            // 30 ≤ 30, so the card is not expired; 31 days is expired.
            int diffdays = (DateTimeOffset.Now - appearance).Days;
            FSLogger.Info($"{MyName} {id} diffdays {diffdays}");
            if (diffdays <= expireDays)
            {
                return false;
            }
            FSLogger.Info(MyName + " " + id + " expired");
            return true;
        }

        public static bool CheckPathCondition(string menuid)
        {
            // This one ID is looked up under a different menu ID before the checks run.
            if (menuid == "FakeID-AboutTVUG-EditName")
            {
                menuid = "contact-quavilor";
            }

            // Returns true only when the item's path is both visible and enabled.
            bool ret = true;
            if (Singleton<DataProvider>.GetInstance().GetItemPathVisible(menuid))
            {
                if (!Singleton<DataProvider>.GetInstance().GetItemPathEnable(menuid))
                {
                    FSLogger.Error(menuid + " PathEnable false");
                    ret = false;
                }
            }
            else
            {
                FSLogger.Error(menuid + " PathVisible false");
                ret = false;
            }

            return ret;
        }

        protected static void RequestUpdateUI(string id)
        {
            // The refresh is posted as a Normal-priority delegate instead of being sent directly;
            // the given id travels with the UpdateSuggestions view event.
            FSEventManager.Send(
                (FSEventManager.Object unused) =>
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdateSuggestions, id);
                },
                null,
                FSEventManager.Priority.Normal);
        }
    }

    internal class CheckerStatus
    {
        public List<ConditionChecker>? checkers { get; set; }
    }

    internal class SuggestionCard
    {
        public string menuID { get; set; }
        public string message { get; set; }
    }

    internal class SuggestionItem
    {
        public int sequence { get; set; } = -1;
        public string menuID { get; set; } = string.Empty;
        public string sid { get; set; } = string.Empty;

        public ConditionChecker checker { get; set; }

        /// <summary>
        /// Defaults to 99 unless a value is given to the constructor.
        /// </summary>
        public int checkSequence { get; set; } = 99;

        public SuggestionItem(int sequence, string menuID, string sid, ConditionChecker checker, int checkSeq = 99)
        {
            this.sequence = sequence;
            this.menuID = menuID;
            this.sid = sid;
            this.checker = checker;
            // The checker takes the item's menu ID as its id, which its log lines and
            // UpdateAppearance use.
            checker.id = menuID;
            checkSequence = checkSeq;
        }

        /// <summary>
        /// The message comes from the default string table using sid. For "add-woc-devices", the
        /// &lt;&lt;A&gt;&gt; placeholder is replaced with a second default string.
        /// </summary>
        public void UpdateMessage()
        {
            checker.message = DefaultData.GetDefaultString(this.sid);
            if (menuID == "add-woc-devices")
            {
                checker.message = checker.message.Replace("<<A>>", DefaultData.GetDefaultString("COM_TV_SID_DEVCARE_CEAUG_WIRELESS_CONNECT"));
            }
        }
    }

}
