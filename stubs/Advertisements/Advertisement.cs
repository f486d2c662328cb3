// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network, so no video is ready unless a test readies one.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static readonly Dictionary<string, ShowResult> ready = new Dictionary<string, ShowResult>();

		public static bool isSupported { get { return true; } }

		public static bool IsReady(string placementId) { return ready.ContainsKey(placementId); }

		// The video plays and its result reaches the callback on the next frame; one not ready fails.
		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result;
			if (!ready.TryGetValue(placementId, out result))
				result = ShowResult.Failed;
			ready.Remove(placementId);
			Debug.Log("Advertisement.Show " + placementId + ": " + result);
			AdPlayer.Later(delegate { if (options.resultCallback != null) options.resultCallback(result); });
		}

		// Only for tests: one video of that placement is ready and, when shown, ends with the result.
		public static void ReadyVideoForTest(string placementId, ShowResult result) { ready[placementId] = result; }
	}

	// Runs what an ad reports on the next frame of the player loop (GoogleMobileAd uses it too).
	internal class AdPlayer : MonoBehaviour
	{
		static AdPlayer player;
		readonly List<Action> due = new List<Action>();

		public static void Later(Action report)
		{
			if (player == null)
				player = new GameObject("AdPlayer").AddComponent<AdPlayer>();
			player.due.Add(report);
		}

		void Update()
		{
			Action[] now = due.ToArray();
			due.Clear();
			foreach (Action report in now)
				report();
		}
	}
}
