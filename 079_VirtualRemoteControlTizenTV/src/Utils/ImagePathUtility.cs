/*
 * Builds the path of an image in the app's resource images folder. A missing file is only logged,
 * and the path is still returned.
 */
using Tizen;
using Tizen.Applications;

namespace VirtualRemoteControl.TizenTV.Utils;

internal static class ImagePathUtility
{
    public static string GetFilePath(string fileName)
    {
        string path = Application.Current.DirectoryInfo.Resource + "images/" + fileName;

        if (System.IO.File.Exists(path) == false)
        {
            Log.Error("VIRTUALREMOTE", path + " does not exist");
        }
        return path;
    }
}
