/*
 * Plays the Unity Ads rewardedVideo placement and reports each outcome as a giveVideoReward
 * message on the same GameObject. Only Finished counts as success, and an ad that is not ready is
 * reported as a failure at once.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;


[System.Serializable]
public class VideoRewardsUnity : MonoBehaviour
{
	public virtual void Start(){

	}

	/// <summary>
	/// isAdReady calls this through SendMessage, so this component must be on the same GameObject
	/// as VideoRewardsController.
	/// </summary>
	public virtual void showRewardVideoUnity() {
		if (Advertisement.IsReady ("rewardedVideo")) {
			var options = new ShowOptions {
				resultCallback = handleShowResult
			};
			Advertisement.Show ("rewardedVideo", options);
		} else
			gameObject.SendMessage ("giveVideoReward", false);

	}

	public virtual void handleShowResult (ShowResult result) {
		switch (result)
		{
		case ShowResult.Finished:
			gameObject.SendMessage ("giveVideoReward",true);
			Debug.Log ("The ad was successfully shown.");
			break;
		case ShowResult.Skipped:
			gameObject.SendMessage ("giveVideoReward",false);
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			gameObject.SendMessage ("giveVideoReward",false);
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}

	public virtual void Main(){}
}
