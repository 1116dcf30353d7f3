/*
 * Adapts either a result delegate or an IFSDownloadManagerListener to one completion call.
 */
using static Tizen.TV.Service.CoBA.Common.FSDownloadManager;

namespace Tizen.TV.Service.CoBA.Common
{
	public class FSListener
	{
		public delegate void OnFSDownloadComplete(FSDLResult result, FSUrl url);
		internal OnFSDownloadComplete listenerDownloadComplete = null;
		internal IFSDownloadManagerListener listenerDownloadManagerOld = null;

		public FSListener(OnFSDownloadComplete listener)
		{
			listenerDownloadComplete = listener;
		}

		internal FSListener(IFSDownloadManagerListener listener)
		{
			listenerDownloadManagerOld = listener;
		}

		internal void Invoke(FSDLResult result, FSUrl url)
		{
			var mgr = listenerDownloadManagerOld;
			if (mgr != null)
			{
				// The interface gets only a boolean: true for Success or Equal, false for every
				// other result. The delegate, if set, then receives the full result.
				mgr.OnDownloadComplete(result == FSDLResult.Success || result == FSDLResult.Equal ? true : false, url);
			}
			listenerDownloadComplete?.Invoke(result, url);
		}
	}
}
