// Additions to the FLUX core asked for by 029 My Contents (branch mycont4).
namespace Tizen.TV.FLUX.Component
{
    public partial class ImageTileBottom
    {
        /// <summary>The element registered under the name; a slot the preset only reserved (e.g.
        /// "AdditionalInfo2") is built by the preset on first request.</summary>
        public new ComponentBase GetElement(string name)
        {
            return base.GetElement(name) ?? (preset as ImageTilePreset)?.CreateAdditionalInfoElement(name);
        }
    }
}
