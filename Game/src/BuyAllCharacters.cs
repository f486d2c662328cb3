/*
 * Runs a popup that offers one character, or every character at once, as an in-app purchase and
 * reports the outcome to a caller. A caller sends open a Hashtable naming the character and a
 * GameObject plus method name. open fills localized labels and store prices, shows the character
 * model and scales the popup in. The purchase buttons start a SIS.IAPManager purchase, and its
 * success or failure events come back to purchaseSuccessfull or purchaseFailed while the component
 * is enabled. Success or the exit button sends true or false to the stored callback, then
 * closeRequester shrinks the popup before hiding it.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;

[Serializable]
public class BuyAllCharacters : MonoBehaviour
{
	public BuyAllCharacters()
	{
		this.returnFunc = string.Empty;
		this.iapIdentifier = string.Empty;
		this.unlockAllBundleId = "com.dormeza.ludo3d.unlockall";
	}
	
	
	/// <summary>
	/// Caller target and method name, taken from the Go and Func entries in open; exit and purchase
	/// success message this pair only when both are set.
	/// </summary>
	private GameObject returnGO;
	
	
	private string returnFunc;
	
	
	public GameObject requesterGO;
	
	
	public UILabel headerText;
	
	
	public UILabel priceText;
	
	
	public UILabel priceUnlockAll;
	
	
	public CharacterList characterList;
	
	
	public RuntimeAnimatorController animalAnimations;
	
	
	/// <summary>
	/// Product id for the shown character, built in open and bought by buttonPurchase; it stays
	/// empty until open runs.
	/// </summary>
	private string iapIdentifier;
	
	
	public GameObject chooserPanel;
	
	
	private string unlockAllBundleId;
	
	
	/// <summary>
	/// The handlers stay subscribed only while enabled, and any succeeded or failed event reaches
	/// them whatever its product id.
	/// </summary>
	public virtual void OnEnable()
	{
		global::SIS.IAPManager.purchaseFailedEvent += new Action<string>(this.purchaseFailed);
		global::SIS.IAPManager.purchaseSucceededEvent += new Action<string>(this.purchaseSuccessfull);
	}
	
	
	public virtual void OnDisable()
	{
		// Removing a new delegate detaches the one added in OnEnable, because delegate equality
		// compares target and method.
		global::SIS.IAPManager.purchaseFailedEvent -= new Action<string>(this.purchaseFailed);
		global::SIS.IAPManager.purchaseSucceededEvent -= new Action<string>(this.purchaseSuccessfull);
	}
	
	
	/// <summary>
	/// Expects the keys charName, callFrom, Go and Func. For charName "Big Cat" the label term is
	/// CHARNAME_BIG_CAT and the product id is the GameFunctions bundleIdentifier plus ".bigcat".
	/// </summary>
	public virtual void open(Hashtable @params)
	{
		this.requesterGO.SetActive(true);
		string charName = (string)RuntimeServices.Coerce(@params["charName"], typeof(string));
		string localizedName = charName.ToUpper();
		localizedName = "CHARNAME_" + localizedName.Replace(" ", "_");
		localizedName = I2.Loc.LocalizationManager.GetTermTranslation(localizedName);
		// Only the ResultScreen caller gets the continue-using header; any other callFrom value,
		// including a missing one, gets the plain use header.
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
		// This is the shown price when the store has no product with this id.
		string price = "1";
		UnityEngine.Purchasing.Product product = global::SIS.IAPManager.controller.products.WithID(this.iapIdentifier);
		if (product != null)
		{
			price = product.metadata.localizedPriceString;
		}
		this.priceText.text = price;
		product = global::SIS.IAPManager.controller.products.WithID(this.unlockAllBundleId);
		if (product != null)
		{
			price = product.metadata.localizedPriceString;
		}
		else
		{
			// price still holds the single-character price here, so it must be reset or that price
			// would show for unlock-all.
			price = "1";
		}
		this.priceUnlockAll.text = price;
		this.returnGO = (GameObject)RuntimeServices.Coerce(@params["Go"], typeof(GameObject));
		this.returnFunc = (string)RuntimeServices.Coerce(@params["Func"], typeof(string));
		this.setCharacter(this.characterNameToId(charName));
		// Starts at one tenth size and eases back to full size over 0.6 seconds, calling
		// animCharacter when done.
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
	/// Replaces the shown model. The first child of SelectCharacter is destroyed, which Unity
	/// carries out at the end of the frame. The prefab at id is then added on the NGUI layer with
	/// the shared animator controller and a chooser animation component, and pushed to z 2.
	/// </summary>
	public virtual void setCharacter(int id)
	{
		GameObject selCharParent = GameObject.Find("BuyAllCharacters/CharacterWidget/SelectCharacter");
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
	/// Linear search that keeps the last matching index; an unknown name returns 0, so the first
	/// prefab is shown.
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
	/// Only starts the store purchase and shows a notice at the bottom; the result arrives later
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
	
	
	public virtual void buttonPurchaseAll()
	{
		global::SIS.IAPManager.PurchaseProduct(this.unlockAllBundleId);
		Hash hash = new Hash();
		((Hashtable)hash).Add((object)"Info", (object)I2.Loc.LocalizationManager.GetTermTranslation("CONTACTING_STORE"));
		((Hashtable)hash).Add((object)"Placement", (object)"Bottom");
		GameObject.Find("Panel-QuickMessage").SendMessage("open", hash);
	}
	
	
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
	/// Callback from the error panel opened in purchaseFailed; moves the active chooser panel back
	/// to y 0, undoing the shift made there.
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
	/// panel calls showCharChooser.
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
