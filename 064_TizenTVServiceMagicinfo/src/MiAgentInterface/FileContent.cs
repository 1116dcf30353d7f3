/*
 * Plain holder for a file's path, name, content and duration, as text and as an integer.
 */
namespace Tizen.TV.Service.Magicinfo.MiAgentInterface
{
    public struct FileContent
    {
        public string strFilePath;
        public string strfilename;
        public string strcontent;
        public string strduration;
        public int DurationOfFile;
    }
}
