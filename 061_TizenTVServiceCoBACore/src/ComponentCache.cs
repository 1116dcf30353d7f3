/*
 * Component-bound cache whose base GetItems yields no items; the parameterless constructor runs a
 * privilege check.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public partial class ComponentCache
    {
        protected Component m_component = null;

        public ComponentCache()
        {
            FSPrivilegeUtil.PrivilegeChecker();
        }

        public ComponentCache(Component component)
        {
            m_component = component;
        }

        /// <summary>
        /// Returns false with null items unless a subclass overrides it.
        /// </summary>
        public virtual bool GetItems(out string[] items)
        {
            items = null;
            return false;
        }
    }
}
