// The wizard's text resources (own code; the shipped build had them in its text assembly): the English
// strings of the ids the wizard shows.
namespace Tizen.TV.Service.Wizard.Text
{
    public static class TextResource
    {
        public static class Resources
        {
            public static string COM_SID_NEXT => "Next";
            public static string COM_SID_PREVIOUS => "Previous";
            public static string COM_SID_SKIP => "Skip";
            public static string REP_DEVICE_TV => "TV";
        }
    }
}
