/*
 * Defines the EPG row component, which owns one row element for its layout JSON and a control
 * whose cache names the genre layer as its only child; Alloc is the delegate the factory uses to
 * create it.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.EPG
{
    internal class CompGenreRow : Component
    {
        public static readonly string CLASS_ID = "s/epg.row";

        public CompGenreRow(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Info(Const.LOG_TAG + "CompGenreRow Constructor");
            Elements = new Element[] { new CompGenreRowElement(this) };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompGenreRowCache(this));
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompGenreRow(parent, instanceId);
        }
    }
}
