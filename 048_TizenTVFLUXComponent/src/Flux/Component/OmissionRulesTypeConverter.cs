namespace Tizen.TV.FLUX.Component
{
    public class OmissionRulesTypeConverter : FluxEnumTypeConverter<OmissionRules>
    {
    }
}
