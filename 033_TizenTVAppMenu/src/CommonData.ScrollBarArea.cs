namespace Tizen.TV.App.Menu
{
    internal partial class CommonData
    {
        /// <summary>The element name of a list's scroll bar area.</summary>
        public static readonly string ScrollBarArea = "ScrollBarArea";
    }
}
