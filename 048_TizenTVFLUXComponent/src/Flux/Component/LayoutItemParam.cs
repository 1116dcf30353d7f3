namespace Tizen.TV.FLUX.Component
{
    /// <summary>How an item is laid out in its parent layout.</summary>
    public class LayoutItemParam : FluxLayoutParam
    {
        public LayoutItemParam() { }
    }
}
