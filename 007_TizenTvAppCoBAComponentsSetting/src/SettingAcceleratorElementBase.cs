/*
 * Base class for setting accelerator elements; it pushes an enable state down to each attached
 * menu item.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public abstract class SettingAcceleratorElementBase : Element
    {
        public SettingAcceleratorElementBase(Entity parent) : base(parent, null) { }

        public virtual void UpdateEnable(bool enable) {}

        /// <summary>
        /// Sets Enable on each menu item and then calls its Update; it does nothing when Menu is
        /// null.
        /// </summary>
        internal void UpdateMenu(bool enable)
        {
            if (Menu == null)
            {
                return;
            }

            foreach (MenuItem menuItem in Menu)
            {
                menuItem.Enable = enable;
                menuItem.Update();
            }
        }

        public override void Update() { }
    }
}
