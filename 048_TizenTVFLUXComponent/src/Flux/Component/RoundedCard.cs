namespace Tizen.TV.FLUX.Component
{
    /// <summary>A card with rounded corners built from a card preset; its elements lie over one plate.</summary>
    public class RoundedCard : Component
    {
        /// <param name="isUIPlateSharing">whether the card's elements share one plate (drawing only)</param>
        public RoundedCard(string presetName, bool isUIPlateSharing = true) : base(presetName, "RoundedCard")
        {
            IsUIPlateSharing = isUIPlateSharing;
        }

        public bool IsUIPlateSharing { get; }
    }
}
