/*
 * Resolves resource paths for the app. GetMusicPlayerImagePath replaces a preset install path
 * once, using the part of the entry assembly's directory before its last "bin", and appends
 * "res/". The other two methods pass straight to ResourceUtility.
 */
using System;
using System.IO;

namespace Tizen.TV.Service.MyContents
{
	public static class MCResourceController
	{
		private static string MYCONTENTS_INSTALL_PATH = "/opt/usr/home/owner/apps_rw/com.quavilor.tv.mycontents/";
		private static bool isGetInstallPath = true;

		private static void getInstallPath()
		{
			global::System.Reflection.Assembly masm = global::System.Reflection.Assembly.GetEntryAssembly();
			string dir = Path.GetDirectoryName(masm.Location);

			if (dir != null && dir != "")
			{
				MCLogger.E("getInstallPath dir = " + dir);
				// Example: directory /x/app/bin gives /x/app/. LastIndexOf matches "bin" anywhere
				// in the text, not only as a whole folder name; with no match, the preset path
				// stays.
				int index = dir.LastIndexOf("bin");
				if (index < 0)
				{
					return;
				}
				string installPath = dir.Substring(0, index);
				MCLogger.E("getInstallPath installPath= " + installPath);
				MYCONTENTS_INSTALL_PATH = installPath;
			}
			else
			{
				MCLogger.E("dir is null");
			}
		}

		public static string GetMusicPlayerImagePath()
		{

			// The flag is cleared after the first attempt whether or not a path was found, so
			// later calls reuse that result.
			if (isGetInstallPath == true)
			{
				getInstallPath();
				isGetInstallPath = false;
			}

			string path = MYCONTENTS_INSTALL_PATH + "res/";
			return path;
		}

		public static string GetMyContentsResourcePath(string ResourcePath)
		{
			return Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath("com.quavilor.tv.mycontents", ResourcePath);
		}

		public static string GetCommonResourcePath(string Path)
		{
			return Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath(Path);
		}

	}
}
