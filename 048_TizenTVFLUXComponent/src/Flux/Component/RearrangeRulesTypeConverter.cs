namespace Tizen.TV.FLUX.Component
{
    public class RearrangeRulesTypeConverter : FluxEnumTypeConverter<RearrangeRules>
    {
    }
}
