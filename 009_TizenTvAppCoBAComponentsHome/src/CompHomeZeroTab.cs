/*
 * Reduced version of the home tab that lists only the recent row and the zero launcher. It reuses
 * the Discover header element, so its tab looks the same as the full home tab. It has no web app
 * rows, option row or launcher-change handling.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Tv.App.CoBA.Components;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompHomeZeroTabCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            var list = new List<string>();

            // Show other components
            list.Add("d/recent.row@OnNow");
            // Unlike the full home tab, nothing is added after the launcher, so the result always
            // has exactly two entries.
            list.Add(CompLauncherZero.CLASS_ID);

            foreach(var item in list)
            {
                FSLogger.DebugC(item);
            }
            items = list.ToArray();
            return true;
        }
    };

    public class CompHomeZeroTab : Component
    {
        public static readonly string CLASS_ID = "d/home.zero.tab";

        public CompHomeZeroTab(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompHomeZeroTabCache());
            // Uses CompHomeTabElement, so the title, type and auto-play flag match the Discover
            // tab.
            Elements = new BPI.Element[] { new CompHomeTabElement(this) };
            CurrentElement = Elements[0];
        }

        ~CompHomeZeroTab()
        {
        }
        
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompHomeZeroTab(parent, instanceId);
        }
        public override void OnSelected(BPI.Element element)
        {
            base.OnSelected(element);
        }
    };
}
