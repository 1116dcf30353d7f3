// The piece of WizardMotionController that WizardViewManager's touch log reads and the part did not have.
namespace Tizen.TV.Service.Wizard.Core
{
    internal sealed partial class WizardMotionController
    {
        /// <summary>True when the faded view is out of sight (faded out to opacity 0).</summary>
        public bool IsOutToScreen()
        {
            return view != null && view.Opacity == 0.0f;
        }

        /// <summary>True when a view is set for the fades.</summary>
        public bool IsEnable()
        {
            return view != null;
        }
    }
}
