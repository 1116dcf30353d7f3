/*
 * Abstract per-component strategy that holds the component it acts for and declares the item
 * operations each variant implements, plus a shared depth helper.
 */
namespace Tizen.TV.Service.CoBA.Core
{
    abstract class ComponentBase
    {
        internal abstract bool AddItem(ref object node, bool force = false);
        internal abstract bool InsertItem(Component prevComponent, out object node);
        internal abstract void ReplaceItem(Component old, Component replace);
        internal abstract void RunToAddItem(int syncCount = 0);

        internal abstract void RunToInsertItem(Component prevComponent);
        internal abstract void UpdateItem();
        internal abstract void ClearChild();
        internal abstract void ReloadChild();

        protected Component m_component = null;

        public ComponentBase(Component component)
        {
            m_component = component;
        }

        /// <summary>
        /// Counts ancestors by walking the Parent chain, so a root component is 0 and a child of a
        /// root is 1.
        /// </summary>
        internal int Depth()
        {
            int depth = 0;

            Component target = m_component.Parent;
            while (target != null)
            {
                depth++;
                target = target.Parent;
            }
            return depth;
        }
    }
}
