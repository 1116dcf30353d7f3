namespace Tizen.TV.FLUX.Component
{
    public partial class Switch
    {
        /// <summary>Whether the switch is on.</summary>
        public bool Checked
        {
            get => IsSelected;
            set => IsSelected = value;
        }
    }
}
