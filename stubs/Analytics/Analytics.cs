// Stand-in for Unity Analytics (UnityEngine.Analytics): CustomEvent logs the event.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName) { Debug.Log("Analytics: " + customEventName); }

		/// <summary>
		/// Only logs; Unity's sends it and returns an AnalyticsResult.
		/// </summary>
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string text = "Analytics: " + customEventName;
			foreach (KeyValuePair<string, object> kv in eventData)
				text += " " + kv.Key + "=" + kv.Value;
			Debug.Log(text);
		}
	}
}
