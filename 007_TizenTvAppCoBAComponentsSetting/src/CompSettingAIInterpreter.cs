/*
 * Provides the AI interpreter accelerator menu component, which the factory creates through Alloc
 * under CLASS_ID. It holds one AIInterpreterElement built from the base class's settingEnable
 * value and makes that element current. The component is always visible and always reports itself
 * enabled. Each selection runs the base handling first and then sends a KPI select event.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// This is class for the AI interpreter Menu.
    /// </summary>
    /// <remarks>
    /// CompSettingAcceleratorBase- CompSettingAIInterpreter
    /// </remarks>
    public sealed class CompSettingAIInterpreter : CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/setting.layer.ai_interpreter";

        public CompSettingAIInterpreter(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[]{
            new AIInterpreterElement(this, settingEnable),
            };
            // Index 0 is valid because the array above is built with exactly one element.
            CurrentElement = Elements[0];
        }

        ~CompSettingAIInterpreter()
        {
        }

        public static Component Alloc(Component parent, string instanceId) => new CompSettingAIInterpreter(parent, instanceId);

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            KPIManager.SendSelect(this);
        }

        /// <summary>
        /// Get Default Visible exception by category
        /// </summary>
        /// <returns>return value true: visible</returns>
        /// <remarks>CompSettingAIInterpreter-OnLoaded-DefaultVisible</remarks>
        public override bool DefaultVisible()
        {
            // Visible is set to true just before it is read, so this always returns true.
            SetVisible();
            return Visible;
        }

        public override void SetVisible()
        {
            Visible = true;
        }

        public override string VoiceSelectCommandSid()
        {
            return "SID_AI_INTERPRETER";
        }
        
        public override void UpdateEnable()
        {
            // The enable status is fixed to true here, whatever the current settings are.
            SetEnableStatus(true);
        }
    }
}
