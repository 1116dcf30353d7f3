namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// A second-depth tile of the quick settings: its title and whether it is the current choice.
    /// </summary>
    public sealed class ResourceTile
    {
        public string title { get; set; }
        public bool selected { get; set; }
    }
}
