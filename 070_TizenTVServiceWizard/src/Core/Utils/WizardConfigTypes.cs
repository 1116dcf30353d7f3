// Names the wizard's callers compare device values against (own code, written from those callers).
namespace Tizen.TV.Service.Wizard.Core.Utils
{
    /// <summary>The screen-shape value (WizardConfigUtil.GetResolution) of a full screen: no pillar box.</summary>
    internal static class Resolution
    {
        public const WizardConfigUtil.ResolutionTypes FULLSCREEN = WizardConfigUtil.ResolutionTypes.Default;
    }

    /// <summary>Values of the feature "com.quavilor/featureconf/tv_model_type" (WizardFeatureUtil.GetTVModelType).</summary>
    internal static class TV_MODEL_TYPE
    {
        /// <summary>Overseas models (value chosen here: the code names it but does not give it).</summary>
        public const int TVMODEL_TYPE_OVERSEA = 1;
    }
}
