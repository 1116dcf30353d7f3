/*
 * If the boottime marker file exists, reads the system uptime in seconds from /proc/uptime and
 * stores it, multiplied by one million, in FSLogger.dloginittime; a parse failure stores zero
 * instead.
 */
using System;
using System.Linq;
using System.IO;

namespace Tizen.TV.Service.CoBA.Common
{
	class InitTime
	{
		public InitTime()
		{
			if (!File.Exists("/home/owner/share/boottime"))
			{
				return;
			}
			using (StreamReader sr = new StreamReader("/proc/uptime"))
			{
				try
				{
					String Time_infomation = sr.ReadToEnd();
					String[] split_value = Time_infomation.Split(' ');
					float fkernelTime = float.Parse(split_value[0], global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture);
					FSLogger.dloginittime = (long)(fkernelTime * 1000 * 1000);
				}
				catch (Exception)
				{
					FSLogger.dloginittime = 0;
				}
			}
		}
	}
}
