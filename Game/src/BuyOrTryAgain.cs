/*
 * Runs a popup that lets the player get a character for one game in one of three ways: a purchase,
 * spending 100 coins or watching a rewarded video. It then reports the outcome to a caller. open
 * fills localized labels and the store price, picks the coin or video section from the coin
 * balance and ad readiness, shows the character model and scales the popup in. Purchases go
 * through SIS.IAPManager and come back through its success and failure events while the component
 * is enabled. Video results come back from VideoRewardsController through resultsFromVideoRewards.
 * Each path sends true or false to the stored callback and animates the popup closed, except a
 * failed video, which hides the popup behind an info panel and shows it again on OK.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;

[Serializable]
public class BuyOrTryAgain : MonoBehaviour
{
	public BuyOrTryAgain()
	{
		this.returnFunc = string.Empty;
		this.iapIdentifier = string.Empty;
	}
	
	
	/// <summary>
	/// Caller target and method name from the Go and Func entries in open; the result is sent to
	/// this pair only when both are set.
	/// </summary>
	private GameObject returnGO;
	
	
	private string returnFunc;
	
	
	public GameObject requesterGO;
	
	
	public UILabel headerText;
	
	
	public UILabel priceText;
	
	
	public UILabel use100coins;
	
	
	public UILabel lookVideo;
	
	
	public CharacterList characterList;
	
	
	public RuntimeAnimatorController animalAnimations;
	
	
	public GameObject coinSection;
	
	
	public GameObject videoSection;
	
	
	/// <summary>
	/// Product id for the shown character, built in open and bought by buttonPurchase.
	/// </summary>
	private string iapIdentifier;
	
	
	public GameObject chooserPanel;
	
	
	/// <summary>
	/// Any succeeded or failed IAP event reaches these handlers while enabled, whatever its product
	/// id.
	/// </summary>
	public virtual void OnEnable()
	{
		global::SIS.IAPManager.purchaseFailedEvent += new Action<string>(this.purchaseFailed);
		global::SIS.IAPManager.purchaseSucceededEvent += new Action<string>(this.purchaseSuccessfull);
	}
	
	
	public virtual void OnDisable()
	{
		// A new delegate with the same target and method removes the one added in OnEnable.
		global::SIS.IAPManager.purchaseFailedEvent -= new Action<string>(this.purchaseFailed);
		global::SIS.IAPManager.purchaseSucceededEvent -= new Action<string>(this.purchaseSuccessfull);
	}
	
	
	/// <summary>
	/// Expects the keys charName, callFrom, Go and Func. For charName "Big Cat" the term is
	/// CHARNAME_BIG_CAT and the product id is the GameFunctions bundleIdentifier plus ".bigcat".
	/// </summary>
	public virtual void open(Hashtable @params)
	{
		this.requesterGO.SetActive(true);
		string charName = (string)RuntimeServices.Coerce(@params["charName"], typeof(string));
		string localizedName = charName.ToUpper();
		localizedName = "CHARNAME_" + localizedName.Replace(" ", "_");
		localizedName = I2.Loc.LocalizationManager.GetTermTranslation(localizedName);
		// Only a callFrom of ResultScreen gets the continue-using header; anything else, including
		// a missing value, gets the plain use header.
		if (RuntimeServices.EqualityOperator(@params["callFrom"], "ResultScreen"))
		{
			this.headerText.text = I2.Loc.LocalizationManager.GetTermTranslation("PURCHASE_CONTINUE_USING") + " '" + localizedName + "'";
		}
		else
		{
			this.headerText.text = I2.Loc.LocalizationManager.GetTermTranslation("USE") + " '" + localizedName + "'";
		}
		string lowerName = charName.ToLower();
		string productName = lowerName.Replace(" ", string.Empty);
		string bundleIdentifier = ((GameFunctions)GameObject.Find("GameFunctions").GetComponent(typeof(GameFunctions))).bundleIdentifier;
		this.iapIdentifier = bundleIdentifier + "." + productName;
		// Shown as the price when the store has no product with this id.
		string price = "1";
		UnityEngine.Purchasing.Product product = global::SIS.IAPManager.controller.products.WithID(this.iapIdentifier);
		if (product != null)
		{
			price = product.metadata.localizedPriceString;
		}
		this.priceText.text = price;
		// Stored before any offer is chosen, so every later path can answer the same caller.
		this.returnGO = (GameObject)RuntimeServices.Coerce(@params["Go"], typeof(GameObject));
		this.returnFunc = (string)RuntimeServices.Coerce(@params["Func"], typeof(string));
		this.setCharacter(this.characterNameToId(charName));
		// 100 coins is the amount buttonUse100Coins spends. Below that, the video offer
		// shows only if the ad zone is ready; otherwise both sections stay hidden and only the
		// purchase remains.
		if (SIS.DBManager.GetFunds("Coins") >= 100)
		{
			this.coinSection.SetActive(true);
			this.videoSection.SetActive(false);
			this.use100coins.text = I2.Loc.LocalizationManager.GetTermTranslation("USE100COINS") + " '" + localizedName + "' " + I2.Loc.LocalizationManager.GetTermTranslation("FOR_ONE_GAME") + " ?";
		}
		else
		{
			this.coinSection.SetActive(false);
			if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideoZone"))
			{
				this.videoSection.SetActive(true);
				this.lookVideo.text = I2.Loc.LocalizationManager.GetTermTranslation("VIDEO_LOOKAT") + " '" + localizedName + "' " + I2.Loc.LocalizationManager.GetTermTranslation("FOR_ONE_GAME") + " ?";
			}
			else
			{
				this.videoSection.SetActive(false);
			}
		}
		// Scales from one tenth to full size over 0.6 seconds, then calls animCharacter.
		this.gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		Hash hash = new Hash();
		((Hashtable)hash).Add((object)"scale", (object)Vector3.one);
		((Hashtable)hash).Add((object)"time", (object)0.6f);
		((Hashtable)hash).Add((object)"islocal", (object)true);
		((Hashtable)hash).Add((object)"easetype", (object)"easeOutBack");
		((Hashtable)hash).Add((object)"oncompletetarget", (!this.gameObject) ? null : this.gameObject);
		((Hashtable)hash).Add((object)"oncomplete", (object)"animCharacter");
		iTween.ScaleTo(this.gameObject, hash);
	}
	
	
	/// <summary>
	/// The old model is destroyed at the end of the frame, and the prefab at id is added on the
	/// NGUI layer with the shared animator controller and a chooser animation component, pushed to
	/// z 2.
	/// </summary>
	public virtual void setCharacter(int id)
	{
		GameObject selCharParent = GameObject.Find("BuyOrTryAgain/CharacterWidget/SelectCharacter");
		if (selCharParent.transform.childCount > 0)
		{
			UnityEngine.Object.Destroy((!selCharParent.transform.GetChild(0)) ? null : selCharParent.transform.GetChild(0).gameObject);
		}
		GameObject selChar = NGUITools.AddChild(selCharParent, this.characterList.characterPrefabs[id]);
		NGUITools.SetChildLayer(selChar.transform, LayerMask.NameToLayer("NGUI"));
		((Animator)selChar.GetComponent(typeof(Animator))).runtimeAnimatorController = this.animalAnimations;
		selChar.AddComponent(typeof(animationControllerCharChooser));
		Vector3 localPosition = selChar.transform.localPosition;
		localPosition.z = 2f;
		selChar.transform.localPosition = localPosition;
	}
	
	
	/// <summary>
	/// Keeps the last matching index; an unknown name returns 0, so the first prefab is shown.
	/// </summary>
	public virtual int characterNameToId(string findName)
	{
		int charId = 0;
		for (int id = 0; id < this.characterList.characterPrefabs.Length; id++)
		{
			if (this.characterList.characterNames[id] == findName)
			{
				charId = id;
			}
		}
		return charId;
	}
	
	
	public virtual void animCharacter()
	{
	}
	
	
	/// <summary>
	/// Starts the store purchase and shows a bottom notice; success or failure arrives later
	/// through the IAP events.
	/// </summary>
	public virtual void buttonPurchase()
	{
		global::SIS.IAPManager.PurchaseProduct(this.iapIdentifier);
		Hash hash = new Hash();
		((Hashtable)hash).Add((object)"Info", (object)I2.Loc.LocalizationManager.GetTermTranslation("CONTACTING_STORE"));
		((Hashtable)hash).Add((object)"Placement", (object)"Bottom");
		GameObject.Find("Panel-QuickMessage").SendMessage("open", hash);
	}
	
	
	/// <summary>
	/// Sends useCoins with 100 to the CoinHandler object, then reports true and closes. open shows
	/// the coin section only when funds are at least 100.
	/// </summary>
	public virtual void buttonUse100Coins()
	{
		GameObject.Find("CoinHandler").SendMessage("useCoins", 100);
		if (this.returnGO != null && this.returnFunc != string.Empty)
		{
			this.returnGO.SendMessage(this.returnFunc, true);
		}
		this.closeRequester();
	}
	
	
	/// <summary>
	/// Points the VideoRewardsController return target at this popup with resultsFromVideoRewards
	/// before asking it to play, so the outcome comes here first instead of to the caller.
	/// </summary>
	public virtual void buttonLookvideo()
	{
		GameObject videoRewards = GameObject.Find("VideoRewards");
		((VideoRewardsController)videoRewards.GetComponent(typeof(VideoRewardsController))).returnGO = this.gameObject;
		((VideoRewardsController)videoRewards.GetComponent(typeof(VideoRewardsController))).returnFunc = "resultsFromVideoRewards";
		videoRewards.SendMessage("showVideoReward");
	}
	
	
	/// <summary>
	/// On success this acts like a purchase: true goes to the caller and the popup closes. On
	/// failure the popup is hidden at once without animation and a 600 by 400 info panel opens,
	/// whose OK calls enableRequester. Nothing is sent to the caller, so the stored callback
	/// remains for another try.
	/// </summary>
	public virtual void resultsFromVideoRewards(bool success)
	{
		if (success)
		{
			if (this.returnGO != null && this.returnFunc != string.Empty)
			{
				this.returnGO.SendMessage(this.returnFunc, true);
			}
			this.closeRequester();
		}
		else
		{
			this.requesterGO.SetActive(false);
			Hash hash = new Hash();
			((Hashtable)hash).Add((object)"Info", (object)I2.Loc.LocalizationManager.GetTermTranslation("VIDEO_REWARD_FAILED"));
			((Hashtable)hash).Add((object)"Go", (object)((!this.gameObject) ? null : this.gameObject));
			((Hashtable)hash).Add((object)"Func", (object)"enableRequester");
			((Hashtable)hash).Add((object)"Width", (object)0x258);
			((Hashtable)hash).Add((object)"Height", (object)0x190);
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", hash);
		}
	}
	
	
	/// <summary>
	/// Shows the popup again after a failed video, with the labels and callback that open left; the
	/// popup was hidden at full scale, so it reappears at full size.
	/// </summary>
	public virtual void enableRequester()
	{
		this.requesterGO.SetActive(true);
	}
	
	
	/// <summary>
	/// Sends false to the caller, then animates the popup closed.
	/// </summary>
	public virtual void exitButton()
	{
		if (this.returnGO != null && this.returnFunc != string.Empty)
		{
			this.returnGO.SendMessage(this.returnFunc, false);
		}
		this.closeRequester();
	}
	
	
	/// <summary>
	/// Shrinks this GameObject to one tenth over 0.3 seconds, then endCloseRequester deactivates
	/// requesterGO.
	/// </summary>
	public virtual void closeRequester()
	{
		Hashtable hashtable = new Hash();
		hashtable.Add("scale", new Vector3(0.1f, 0.1f, 0.1f));
		hashtable.Add("time", 0.3f);
		hashtable.Add("islocal", true);
		hashtable.Add("easetype", "easeInQuad");
		hashtable.Add("oncompletetarget", this.gameObject);
		hashtable.Add("oncomplete", "endCloseRequester");
		iTween.ScaleTo(this.gameObject, hashtable);
	}
	
	
	public virtual void endCloseRequester()
	{
		this.requesterGO.SetActive(false);
	}
	
	
	/// <summary>
	/// Callback from the purchase error panel; moves an active chooser panel back to y 0 from where
	/// purchaseFailed moved it.
	/// </summary>
	public virtual void showCharChooser()
	{
		if (this.chooserPanel.activeInHierarchy)
		{
			Vector3 localPosition = this.chooserPanel.transform.localPosition;
			localPosition.y = 0f;
			this.chooserPanel.transform.localPosition = localPosition;
		}
	}
	
	
	/// <summary>
	/// Moves an active chooser panel to y -3000 while the error panel shows; pressing OK on that
	/// panel calls showCharChooser to bring it back.
	/// </summary>
	public virtual void purchaseFailed(string action)
	{
		Debug.Log("PURCHASE FAILED: " + action);
		if (this.chooserPanel.activeInHierarchy)
		{
			Vector3 localPosition = this.chooserPanel.transform.localPosition;
			localPosition.y = -3000f;
			this.chooserPanel.transform.localPosition = localPosition;
		}
		Hashtable hashtable = new Hash();
		hashtable.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("IAP_ERROR") + ": " + action);
		hashtable.Add("Go", this.gameObject);
		hashtable.Add("Func", "showCharChooser");
		GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", hashtable);
	}
	
	
	/// <summary>
	/// Sends true to the caller for any successful purchase event, then closes the popup.
	/// </summary>
	public virtual void purchaseSuccessfull(string action)
	{
		Debug.Log("PURCHASE SUCCESSFULL: " + action);
		if (this.returnGO != null && this.returnFunc != string.Empty)
		{
			this.returnGO.SendMessage(this.returnFunc, true);
		}
		this.closeRequester();
	}
	
	
	public virtual void Main()
	{
	}
}
