// Stand-ins for Unity's ads (UnityEngine.Advertisements), which show nothing, log the advert and
// report it finished, and Unity's analytics (UnityEngine.Analytics), which logs each event.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static void Show(string placementId, ShowOptions options = null)
		{
			Debug.Log("Advert shown: " + placementId);
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
			Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "}");
	}
}
