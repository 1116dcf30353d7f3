/*
 * Holds the data types for a category root's UI extension and a root layout that reports its own
 * updates. CategoryRootExtension starts its sync ranges at GUIDef.DEFAULT_SYNC_RANGE, which is -1.
 * FSRootLayout runs the base layout pass first and then raises UpdateLayoutEventHandler, so
 * subscribers see the finished layout.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using System;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class UIData
    {
        public object extension { get; set; } = null;
    }

    public class CategoryRootExtension
    {
        public string app_id { get; set; } = "";
        public string bp_id { get; set; } = "";
        public string root_id { get; set; } = "";
        public int sync_range { get; set; } = GUIDef.DEFAULT_SYNC_RANGE;
        public int portrait_sync_range { get; set; } = GUIDef.DEFAULT_SYNC_RANGE;
        public bool preloading { get; set; } = false;
        public bool composition_item { get; set; } = false;
    }

    public class FSRootLayout : RootLayout
    {
        /// <summary>
        /// Backing delegate for UpdateLayoutEventHandler. The explicit add and remove accessors
        /// below only combine and remove handlers on it.
        /// </summary>
        private EventHandler<EventArgs> updateLaout;
        public FSRootLayout(Layer layer, LayoutTypes type)
                   : base(layer, type)
        {
        }

        public override void UpdateLayout()
        {
            // The base pass must run before the event is raised, or handlers would see the old
            // layout.
            base.UpdateLayout();

            EventArgs eargs = new EventArgs();
            // Stays null while no handler is attached. In that case the update finishes without
            // raising anything.
            if (updateLaout != null)
            {
                updateLaout(this, eargs);
            }
        }

        public event EventHandler<EventArgs> UpdateLayoutEventHandler
        {
            add
            {
                updateLaout += value;
            }
            remove
            {
                updateLaout -= value;
            }
        }
    }
}
