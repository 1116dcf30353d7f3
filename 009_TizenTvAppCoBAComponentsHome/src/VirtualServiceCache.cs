/*
 * Keeps the last known virtual service count in memory and in a one-line file under the data path.
 * The file is read once, when the singleton is built; UpdateCache changes the memory value at once
 * and writes the file on a background task, logging any failures.
 */
using System;
using System.Globalization;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
	class VirtualServiceCache : Singleton<VirtualServiceCache>
	{
		/// <summary>
		/// Null when no file could be read or its first line is not an integer.
		/// </summary>
		int? lastCount = null;

		const string VIRTUARL_SERVICE_CACHE = ".virtualCountCache";

		private VirtualServiceCache()
		{
			LoadCacheFile();
		}

		private void LoadCacheFile()
		{
			try
			{
				using (FSStreamReader reader = new FSStreamReader(DB.PATH_DATA+ VIRTUARL_SERVICE_CACHE))
				{
					string input = reader.ReadLine();
	                // NumberStyles.Any with the invariant culture allows whitespace, signs and
	                // separators in the stored number.
	                if(int.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out var readCount))
					{
						lastCount = readCount;
					}
					else
					{
						FSLogger.ErrorC("Cannot parse Count");
					}
				}
			}
			catch (Exception e)
			{
				FSLogger.ErrorC("Can't read CacheFile. %s1", e.Message);
			}
		}

	    public void GetLastCount(out int? count)
	    {
			count = lastCount;
		}

	    /// <summary>
	    /// The in-memory value changes before the write starts, so GetLastCount sees the new count
	    /// even if the file write later fails.
	    /// </summary>
	    public void UpdateCache(int changedValue)
	    {
	        // Logs -1 in place of the count when no count is known yet.
	        FSLogger.DebugC("lastCount %d1, changedValue %d2", lastCount ?? -1, changedValue);

	        lastCount = changedValue;

	        FSParallelThread.Task(new WorkerTask((object o) =>
	        {
	            try
	            {
	                using (new CheckTime("Update Virtual Service Cache"))
	                {
	                    try
	                    {
	                        using (FSStreamWriter writer = new FSStreamWriter(DB.PATH_DATA + VIRTUARL_SERVICE_CACHE))
	                        {
	                            writer.WriteLine(changedValue.ToString());
	                        }
	                    }
	                    catch (Exception e)
	                    {
	                        FSLogger.ErrorC("Can't save virtual service count cache. Exception %s1", e.Message);
	                    }
	                }
	            }
	            catch (Exception e)
	            {
	                FSLogger.Exception(e);
	            }
	            return null;
	        }), null, false, 5000);
	    }
	}
}
