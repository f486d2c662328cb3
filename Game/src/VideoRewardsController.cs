/*
 * Picks a rewarded-video network, starts the first ready ad, and routes the result to a caller or
 * to a coin fallback. A saved valid choice fixes the starting network, and any other value starts
 * a split test at a random network that rotates on each request.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.Analytics;

[System.Serializable]
public class VideoRewardsController : MonoBehaviour
{
	public GameObject returnGO;
	public string returnFunc = string.Empty;
	string[] adNetworks;
	bool split;
	string videoNetwork = string.Empty;
	int networkPointer;

	public virtual void Start(){
		if( SIS.DBManager.GetPlayerData ("VideoNetwork") != null){
			if (SIS.DBManager.GetPlayerData ("VideoNetwork") == "UNITY" || SIS.DBManager.GetPlayerData ("VideoNetwork") == "CHART")
				videoNetwork = (string) SIS.DBManager.GetPlayerData ("VideoNetwork");
		}

		adNetworks = new string[] {  "UNITY", "CHART"  };

		// Any value other than the two known names, including an empty or unsaved one, runs the
		// split test.
		if (videoNetwork != "UNITY" && videoNetwork != "CHART") {	// Run split test
			split = true;
			networkPointer = Random.Range (0, adNetworks.Length);
		} else {
			split = false;
			if (videoNetwork == "UNITY")
				networkPointer = 0;
			if (videoNetwork == "CHART")
				networkPointer = 1;
		}
	}

	public virtual void showVideoReward(){

		int index = 0;
		bool adFound = false;
		index = networkPointer;
		// With two networks, a pointer of 1 checks CHART then UNITY on this call and UNITY then
		// CHART on the next.
		if (split) {
			networkPointer++;
			if (networkPointer >= adNetworks.Length)
				networkPointer = 0;
		}


		for (int i = 0; i < adNetworks.Length; i++) {
			// No more isAdReady calls are made once a network is ready, so at most one ad is
			// started.
			if (!adFound)
				if (isAdReady(adNetworks[index]))
					adFound=true;
			index++;
			if (index > (adNetworks.Length - 1))
				index = 0;
		}

		if (!adFound) {
		Hashtable data = new Hashtable();
		data.Add("Info", "No video available.");
			GameObject.Find("Panel-RequesterInfoOK").SendMessage ("open", data);
			giveVideoReward (false);
		}
	}

	public virtual bool isAdReady(object network){
		bool adFound = false;
		string showFunc= string.Empty;
		// Only the UNITY case can set adFound here, and a ready ad is started right away through
		// SendMessage.
		if( Equals(network, "UNITY") && UnityEngine.Advertisements.Advertisement.isSupported && UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo")){
			showFunc="showRewardVideoUnity";
			adFound = true;
		}

		if(adFound)
			gameObject.SendMessage(showFunc);

		Debug.Log ("videoNetwork=" + network + ", ok=" + adFound);
		return adFound;
	}

	public virtual bool isAnyVideoCachedNow(){
		bool adFound = false;
		if (UnityEngine.Advertisements.Advertisement.isSupported && UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo")) {
			adFound = true;
		}
		return adFound;
	}

	public virtual void giveVideoReward(bool success){
        Debug.Log("VideoRewardsController: Video Reward completed= " + success);
		// If returnGO is unset or inactive, a success still pays out through
		// alternativeRewardCall, and a failure gives nothing.
		if (returnGO != null && returnFunc != string.Empty) {
			if(returnGO.activeInHierarchy)
				returnGO.SendMessage (returnFunc, success);
			else{ // did we loose the context request GO? have backup strategy for this
				if(success)
					alternativeRewardCall();
			}
		}else
			if(success)
			alternativeRewardCall();

		// Cleared after every result so a later reward does not reuse an earlier caller.
		returnGO = null;
		returnFunc = string.Empty;
	}

	public virtual void configUpdate(string network){
		if (network == "UNITY" || network == "CHART")
			videoNetwork = network;
		else
			videoNetwork = string.Empty;
		
		// The raw value is saved even when it is invalid, so the next Start falls back to the
		// split test.
		SIS.DBManager.SetPlayerData ("VideoNetwork", new SimpleJSON.JSONData(network));
		SIS.DBManager.Save ();
	}

	public virtual void alternativeRewardCall(){
		GameObject.Find ("CoinHandler").SendMessage ("addCoins", 100);
	}

	public virtual void Main(){}
}
