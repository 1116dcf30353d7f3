/*
 * Bundles what a folder thumbnail request carries: the folder path, a content-type string, a
 * number and the FolderThumbHandle. All four are set together by the constructor and can be
 * changed afterwards.
 */
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Service.MyContents;
using static Tizen.TV.Service.MyContents.MCCommonDefine;

namespace Tizen.TV.Service.MyContents
{
    public class MCFolderRequestModel
    {
        public string FolderPath { get; set; }
        public string ContentType { get; set; }
        public int Num { get; set; }
        public FolderThumbHandle Handle { get; set; }

        public MCFolderRequestModel(string path, string type, int num, FolderThumbHandle handle)
        {
            FolderPath = path;
            ContentType = type;
            Num = num;
            Handle = handle;
        }

    }
}
