/*
 * Manages the free-coin offers for Facebook, Twitter and rewarded video, each gated by a cooldown
 * in seconds. Update counts the cooldowns down in frame time. UpdateAvailableButtons shows each
 * button, with its reward from the IAP object, once its cooldown has run out; the video button
 * also needs a cached video. Cooldowns survive pause and quit as absolute expiry times in
 * PlayerPrefs and are turned back into remaining time on start or resume. giveFreeCoins pays a
 * reward and starts a one-hour cooldown for the social offers.
 */
using UnityEngine;
using System;

[System.Serializable]
public class IAPFreeOffers : MonoBehaviour {

public GameObject tsFacebookGo;
public GameObject panelIAP;

/// <summary>
/// These hold seconds remaining; zero or less means the offer is available.
/// </summary>
public float cooldownFB;
public float cooldownTW;

public float cooldownVideo;
int videoCount;


public UILabel facebookRewardLabel;
public UILabel twitterRewardLabel;
public UILabel videoRewardLabel;

public GameObject fbButtonGO;
public GameObject twButtonGO;
public GameObject videoButtonGO;




	// Use this for initialization
	public virtual void Start () {
	
		loadCooldowns();

	}
	
	public virtual void Update () {
	
		// Each counter stops once it reaches zero or below, so it can end slightly negative.
		if(cooldownFB > 0)		cooldownFB	 -= Time.deltaTime;
		if(cooldownTW > 0)		cooldownTW	 -= Time.deltaTime;
		if(cooldownVideo > 0)	cooldownVideo-= Time.deltaTime;
		
	}
	

	public virtual void UpdateAvailableButtons(){


		bool FBdone = true;
		bool TWdone = true;
		
		
		GameObject videoRewards = null;
		
		
		
		if((cooldownFB > 0) || (!FBdone))
			fbButtonGO.SetActive(false);
		else{
			fbButtonGO.SetActive(true);


			// The label shows the first virtual-price amount of the "Facebook" IAP object.
			facebookRewardLabel.text = string.Empty + SIS.IAPManager.GetIAPObject("Facebook").virtualPrice[0].amount;	
		}
		
		
		
		if((cooldownTW > 0) || (!TWdone))
			twButtonGO.SetActive(false);
		else{
			twButtonGO.SetActive(true);
			
			twitterRewardLabel.text = string.Empty + SIS.IAPManager.GetIAPObject("Twitter").virtualPrice[0].amount;
		}

		
		

		// Off cooldown, the video button is only ever switched on. With no VideoRewards object or
		// no cached video, it keeps whatever state it had.
		if((cooldownVideo > 0))
			videoButtonGO.SetActive(false);
		else{
			videoRewards = GameObject.Find("VideoRewards");

			if(videoRewards != null){

				if(videoRewards.GetComponent<VideoRewardsController>().isAnyVideoCachedNow()){
					videoButtonGO.SetActive(true);
					videoRewardLabel.text = string.Empty + SIS.IAPManager.GetIAPObject("Video").virtualPrice[0].amount;
				}
				else
					Debug.Log("IAP: No videos is cached now.");

			}
			else
				Debug.Log("IAP: VideoRewards GO not found!");
		}




	}

	public virtual void OnDisable(){

		Debug.Log("ON_DISABLE");
	}

	/// <summary>
	/// Saving on pause and loading on resume makes time spent in the background count toward the
	/// cooldowns.
	/// </summary>
	public virtual void OnApplicationPause( bool pause  ){

		Debug.Log("ApplicationPause="+pause);

		if(pause)
			saveCooldowns();
		else
			loadCooldowns();

	}

	public virtual void OnApplicationQuit(){

		Debug.Log("ApplicationQuit");
		saveCooldowns();
	}


	public virtual void saveCooldowns(){

		int now = getSeconds();


		// Stored as an absolute expiry in whole seconds: with now 1000 and cooldownFB 59.7 the key
		// holds about 1059. A cooldown already at zero or below leaves its old key as it was.
		if(cooldownFB > 0)		PlayerPrefs.SetInt("cdFB", now + UnityScript.Lang.UnityBuiltins.parseInt(cooldownFB)); 
		if(cooldownTW > 0)		PlayerPrefs.SetInt("cdTW", now + UnityScript.Lang.UnityBuiltins.parseInt(cooldownTW)); 

		if(cooldownVideo > 0)	PlayerPrefs.SetInt("cdVideo", now + UnityScript.Lang.UnityBuiltins.parseInt(cooldownVideo)); 

		PlayerPrefs.Save();

	}

	public virtual void loadCooldowns(){

		int now = getSeconds();


		if(PlayerPrefs.HasKey("cdVideo")){		
			// Remaining time is expiry minus now: a saved 1059 read at 1100 gives -41, so the key
			// is deleted and the offer becomes available.
			cooldownVideo 	=PlayerPrefs.GetInt("cdVideo") - now;

			if(cooldownVideo <= 0){
				PlayerPrefs.DeleteKey("cdVideo");
				videoCount = 0;
			}
		}
		else{
			cooldownVideo = 0;
			videoCount = 0;
		}

		if(PlayerPrefs.HasKey("cdFB")){		
			cooldownFB 		=PlayerPrefs.GetInt("cdFB") - now; 
			
			if(cooldownFB <= 0)
				PlayerPrefs.DeleteKey("cdFB");
		}
		else
			cooldownFB = 0;
		
		if(PlayerPrefs.HasKey("cdTW")){		
			cooldownTW		=PlayerPrefs.GetInt("cdTW") - now; 
			
			if(cooldownTW <= 0)
				PlayerPrefs.DeleteKey("cdTW");
		}
		else
			cooldownTW = 0;

		
		PlayerPrefs.Save();

	}

	public virtual int getSeconds(){

		// Seconds are counted from a fixed local-time epoch, so changes to the device clock or
		// time zone shift the stored cooldowns.
		DateTime epoch = new DateTime(2015, 1, 1, 0, 0, 0, DateTimeKind.Local);

		return UnityScript.Lang.UnityBuiltins.parseInt((DateTime.Now - epoch).TotalSeconds);


	}



	public virtual void fbButton(){
		
		tsFacebookGo.SendMessage("fbButton");
		// The shop closes as soon as the share is handed to tsFacebookGo.
		closeShop();


        UnityEngine.Analytics.Analytics.CustomEvent("FreeCoins_Facebook");
	}
	public virtual void twButton(){
		
		tsFacebookGo.SendMessage("twButton");
		closeShop();

        UnityEngine.Analytics.Analytics.CustomEvent("FreeCoins_Twitter");
	}




	public virtual void videoButton(){


		closeShop();




        UnityEngine.Analytics.Analytics.CustomEvent("FreeCoins_Video");
		GameObject.Find("VideoRewards").SendMessage("showVideoReward");

	}




	
	public virtual void closeShop(){	panelIAP.SendMessage("closeIAP"); }



	public virtual void infoButton(){

		Boo.Lang.Hash infoData = new Boo.Lang.Hash();
		infoData.Add("Info", 		I2.Loc.LocalizationManager.GetTermTranslation("FREEIAP_INFO_1") + "\n\n" + I2.Loc.LocalizationManager.GetTermTranslation("FREEIAP_INFO_2"));
		infoData.Add("Width", 	750);
		infoData.Add("Height", 	500);
		// The info box gets a fixed 750 x 500 size, and its text joins two terms with a blank
		// line.
		infoData.Add("BG", 	1);
		GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", infoData);
	}

	//give free coins for fb / tw

	public virtual void giveFreeCoins( string id  ){


		SIS.IAPObject iap = SIS.IAPManager.GetIAPObject(id);

		// The reward is the first virtual-price amount, so id must name a known IAP object that
		// has at least one price.
		int amount = iap.virtualPrice[0].amount;

		GameObject.Find("CoinHandler").SendMessage("addCoins", amount);


		
		// 3600 s is one hour. The video cooldown is not set here.
		if(id == "Facebook")	cooldownFB = 3600;
		if(id == "Twitter")		cooldownTW = 3600;

		if((id == "Facebook") || (id == "Twitter"))
			saveCooldowns();

			
		string msgTerm = I2.Loc.LocalizationManager.GetTermTranslation("REWARDED_COINS");
		// Every "0" character in the translated term becomes the amount: "You got 0 coins" with 50
		// reads "You got 50 coins".
		msgTerm = msgTerm.Replace("0", string.Empty + amount);
		
		
		Boo.Lang.Hash quickMessage = new Boo.Lang.Hash();
		quickMessage.Add("Info", 				msgTerm);
		quickMessage.Add("Placement", 		"Top");
		quickMessage.Add("Width", 	450);
		
		GameObject.Find("Panel-QuickMessage").SendMessage("open", quickMessage);		
	}



	public virtual void Main(){}
}
