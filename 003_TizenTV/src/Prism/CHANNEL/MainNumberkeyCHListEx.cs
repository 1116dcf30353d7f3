/*
 * Channel list variant that forwards its constructor arguments to MainNumberkeyCHList and replaces
 * the base app-logic setup with nothing.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.CHANNEL
{
    public class MainNumberkeyCHListEx : MainNumberkeyCHList
    {
        public MainNumberkeyCHListEx(Layer parent, LayoutTypes type, bool enableDefaultBackground)
            : base(parent, type, enableDefaultBackground)
        {
        }

        /// <summary>
        /// This override doesn't call base.InitializeAppLogic, so the base setup is skipped.
        /// </summary>
        protected override void InitializeAppLogic()
        {
        }
    }
}
