/*
 * Builds a generic menu page JSON with the given title and an enabled back icon; ResourceManager
 * falls back to it when no specific page type matches.
 */
namespace Tizen.TV.App.Menu
{
    internal class ResourceCommonPage
    {
        public static MenuPageUIJsonBase Data(string title)
        {
            MenuPageUIJsonBase aMenuPageUIJsonBase = new MenuPageUIJsonBase();
            aMenuPageUIJsonBase.Title = title;
            aMenuPageUIJsonBase.PreviousIconEnable = true;
            aMenuPageUIJsonBase.PreviousIconUIJson = ResourcePreviousTile.Data();
            return aMenuPageUIJsonBase;
        }
    }
}
