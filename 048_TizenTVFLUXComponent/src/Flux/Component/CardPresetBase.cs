namespace Tizen.TV.FLUX.Component
{
    /// <summary>The preset of a card (a rounded tile): an element tree like any preset.</summary>
    public class CardPresetBase : PresetBase
    {
    }
}
