/*
 * Abstract base for a wizard activity: it holds an id that is set once at construction and two
 * string-keyed dictionaries, one of product pages and one of mobile pages. Subclasses override the
 * lifecycle hooks. OnDestory and OnDestroy both empty the two page dictionaries, and the other
 * hooks do nothing by default.
 */
using Tizen.NUI;
using Tizen.Applications;
using Tizen.TV.Service.Wizard.Core;
using System.Collections.Generic;
using Tizen.TV.Service.Wizard.Core.Utils;

namespace Tizen.TV.Service.Wizard
{
    public abstract class WizardActivity
    {
        public string ActivityId { get; private set; }

        public Dictionary<string, IWizardProdPage> ProdPageList { get; protected set; } = new Dictionary<string, IWizardProdPage>();

        public Dictionary<string, IWizardMobilePage> MobilePageList { get; protected set; } = new Dictionary<string, IWizardMobilePage>();

        // @cond
        protected WizardActivity(string activityId)
        {
            ActivityId = activityId;
        }
        // @endcond

        public virtual void OnCreate(Tizen.NUI.Layer contentlayer)
        {
        }

        public virtual void OnDestory()
        {
            // @cond
            ProdPageList.Clear();
            MobilePageList.Clear();
            // @endcond
        }

        public virtual void OnDestroy()
        {
            // @cond
            ProdPageList.Clear();
            MobilePageList.Clear();
            // @endcond
        }

        public virtual void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnResume()
        {
        }

        /// <summary>
        /// By default reply is left unchanged and true is returned, so an activity that does not
        /// override this still reports success.
        /// </summary>
        public virtual bool OnMessageReceived(string from, string message, ref string reply)
        {
            return true;
        }
    }
}
