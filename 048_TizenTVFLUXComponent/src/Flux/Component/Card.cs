namespace Tizen.TV.FLUX.Component
{
    /// <summary>A card: a focusable panel with an optional stroke.</summary>
    public class Card : Component
    {
        public Card(string presetName) : base(presetName, "Card") { }

        public bool StrokeEnabled { get; set; }
    }
}
