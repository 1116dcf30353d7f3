/*
 * Defines a home component that does not launch an app when selected, gets its child component ids
 * from a CompMediaZeroCategoryCache, and holds one category element as its current element.
 * Selection runs the base handling and then logs the id, and any focus request is accepted with
 * priority 10.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompMediaZeroCategory : Component
    {
        public static readonly string CLASS_ID = "d/media.zero.category";

        public CompMediaZeroCategory(Component parent, string instanceId)
                            : base(parent, CLASS_ID, instanceId)
        {
            // Selection is handled by OnSelected instead of launching an app.
            LaunchAppOnSelect = false;
            
            // The cache passed here supplies this component's child ids through its GetItems.
            m_control = new ComponentControl(this, new CompMediaZeroCategoryCache());
            Elements = new Element[] { new CompMediaCategoryElement(this) };
            // Index 0 is the only element, so it has to be assigned after Elements is built.
            CurrentElement = Elements[0];
        }

        ~CompMediaZeroCategory()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMediaZeroCategory(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            FSLogger.DebugC("%s Selected", ID);
        }

        public override bool WantToFocus(ref int priority)
        {
            // The out value is always 10, whatever the caller passed in.
            priority = 10;

            return true;
        }
    }
}
