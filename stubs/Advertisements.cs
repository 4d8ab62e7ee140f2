// Plain stand-in of the Unity Ads service (UnityEngine.Advertisements): no ad is shown; an ad is ready and
// watched to the end unless a test's own call sets otherwise.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool ready = true;
		public static ShowResult result = ShowResult.Finished;

		public static bool IsReady() { return ready; }
		public static bool IsReady(string placementId) { return ready; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log("ad: " + placementId);
			showOptions.resultCallback(ready ? result : ShowResult.Failed);
		}
	}
}
