/*
 * Schedule read and XML build helpers that log. Reading logs twice, since the stProgram
 * constructor logs too, and yields a program with no channels. Building returns true without
 * writing xml.
 */
namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public class UIScheduleWrapper
    {
        public UIScheduleWrapper()
        {
        }

        public static stProgram readLocalScheduleData(MIFileIndicator file)
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");

            stProgram pgram = new stProgram();

            return pgram;
        }

        public static bool createXMLInterface(ref stProgram prog, string filepath, ref string xml, write_location mode)
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");

            return true;
        }
    }
}
