// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is shown. Show reports
// Advertisement.standInResult (Finished unless a test sets it) to the caller's callback.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		// what every Show reports (outside Unity's API; only a test changes it)
		public static ShowResult standInResult = ShowResult.Finished;

		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(standInResult);
		}
	}
}
