namespace Tizen.TV.App.Menu
{
    /// <summary>Which accessibility setting the accessibility key toggles (by the factory region).</summary>
    internal enum ToggleAccType
    {
        NONE,
        CAPTION,
        AUDIODISCRIPTION,
    }
}
