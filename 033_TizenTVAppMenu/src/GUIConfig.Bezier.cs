namespace Tizen.TV.App.Menu
{
    internal partial class GUIConfig
    {
        /// <summary>The basic ease-out curve of the menu's panel animations.</summary>
        public static readonly global::Tizen.NUI.AlphaFunction Bezier2 = new global::Tizen.NUI.AlphaFunction(new global::Tizen.NUI.Vector2(0.17f, 0.17f), new global::Tizen.NUI.Vector2(0.3f, 1.0f));
    }
}
