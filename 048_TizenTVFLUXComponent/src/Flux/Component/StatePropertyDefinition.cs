namespace Tizen.TV.FLUX.Component
{
    /// <summary>A property value a component takes in a state (e.g. Scale when Focused).</summary>
    public class StatePropertyDefinition
    {
        public string StateName { get; set; }
        public string PropertyName { get; set; }
        public object PropertyValue { get; set; }
    }
}
