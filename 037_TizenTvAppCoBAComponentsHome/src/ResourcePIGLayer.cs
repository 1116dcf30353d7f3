namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>Texts of the On Now (live TV) row.</summary>
    public static class ResourcePIGLayer
    {
        public enum TextType
        {
            LIVETV,
        }

        public static string Text(TextType type)
        {
            return ResourceHelper.Text(type.ToString());
        }
    }
}
