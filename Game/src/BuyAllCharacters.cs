using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;

/// <summary>
/// Dialog offering one character or the unlock-all bundle. The caller's returnGO/returnFunc gets
/// true on a purchase and false on exit.
/// </summary>
[Serializable]
public class BuyAllCharacters : MonoBehaviour
{
	public BuyAllCharacters()
	{
		this.returnFunc = string.Empty;
		this.iapIdentifier = string.Empty;
		// Fixed product id. The per-character id is instead built in open from the bundle
		// identifier.
		this.unlockAllBundleId = "com.dormeza.ludo3d.unlockall";
	}
	
	
	private GameObject returnGO;
	
	
	private string returnFunc;
	
	
	public GameObject requesterGO;
	
	
	public UILabel headerText;
	
	
	public UILabel priceText;
	
	
	public UILabel priceUnlockAll;
	
	
	public CharacterList characterList;
	
	
	public RuntimeAnimatorController animalAnimations;
	
	
	private string iapIdentifier;
	
	
	public GameObject chooserPanel;
	
	
	private string unlockAllBundleId;
	
	
	public virtual void OnEnable()
	{
		// Handlers are subscribed only while enabled. They never check which product the event
		// names, so any successful purchase closes this dialog.
		global::SIS.IAPManager.purchaseFailedEvent += new Action<string>(this.purchaseFailed);
		global::SIS.IAPManager.purchaseSucceededEvent += new Action<string>(this.purchaseSuccessfull);
	}
	
	
	public virtual void OnDisable()
	{
		// Removing a freshly built delegate works because delegates on the same method and target
		// compare equal.
		global::SIS.IAPManager.purchaseFailedEvent -= new Action<string>(this.purchaseFailed);
		global::SIS.IAPManager.purchaseSucceededEvent -= new Action<string>(this.purchaseSuccessfull);
	}
	
	
	public virtual void open(Hashtable @params)
	{
		this.requesterGO.SetActive(true);
		// charName is read three ways: raw for the prefab lookup, upper case with underscores for
		// the localization term, and lower case without spaces for the product id. "Red Fox" gives
		// "CHARNAME_RED_FOX" and "<bundleIdentifier>.redfox".
		object obj = @params[(object)"charName"];
		string text = (!(obj is string)) ? ((string)RuntimeServices.Coerce(obj, typeof(string))) : ((string)obj);
		object obj2 = @params[(object)"charName"];
		string text2 = (!(obj2 is string)) ? ((string)RuntimeServices.Coerce(obj2, typeof(string))) : ((string)obj2);
		text2 = text2.ToUpper();
		text2 = RuntimeServices.op_Addition("CHARNAME_", text2.Replace(" ", "_"));
		text2 = I2.Loc.LocalizationManager.GetTermTranslation(text2);
		// Only a callFrom of "ResultScreen" picks the continue-using header; any other value uses
		// USE.
		bool flag = RuntimeServices.EqualityOperator(@params[(object)"callFrom"], (object)"ResultScreen");
		if (flag)
		{
			this.headerText.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(I2.Loc.LocalizationManager.GetTermTranslation("PURCHASE_CONTINUE_USING"), " '"), text2), "'");
		}
		else
		{
			this.headerText.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(I2.Loc.LocalizationManager.GetTermTranslation("USE"), " '"), text2), "'");
		}
		object obj3 = @params[(object)"charName"];
		string text3 = ((!(obj3 is string)) ? ((string)RuntimeServices.Coerce(obj3, typeof(string))) : ((string)obj3)).ToLower();
		string text4 = text3.Replace(" ", string.Empty);
		string bundleIdentifier = ((GameFunctions)GameObject.Find("GameFunctions").GetComponent(typeof(GameFunctions))).bundleIdentifier;
		this.iapIdentifier = RuntimeServices.op_Addition(RuntimeServices.op_Addition(bundleIdentifier, "."), text4);
		// "1" is shown when the store has no product with this id.
		string text5 = "1";
		UnityEngine.Purchasing.Product product = global::SIS.IAPManager.controller.products.WithID(this.iapIdentifier);
		bool flag2 = !RuntimeServices.EqualityOperator(product, null);
		if (flag2)
		{
			text5 = product.metadata.localizedPriceString;
		}
		this.priceText.text = text5;
		product = global::SIS.IAPManager.controller.products.WithID(this.unlockAllBundleId);
		bool flag3 = !RuntimeServices.EqualityOperator(product, null);
		if (flag3)
		{
			text5 = product.metadata.localizedPriceString;
		}
		else
		{
			// text5 still holds the single-character price here, so it must be reset or that price
			// would show for unlock-all.
			text5 = "1";
		}
		this.priceUnlockAll.text = text5;
		BuyAllCharacters buyAllCharacters = this;
		// Both must be set for exitButton and purchaseSuccessfull to report back.
		object obj4 = @params[(object)"Go"];
		object obj5 = ((!(obj4 is GameObject)) ? ((GameObject)RuntimeServices.Coerce(obj4, typeof(GameObject))) : ((GameObject)obj4));
		buyAllCharacters.returnGO = (GameObject)obj5;
		BuyAllCharacters buyAllCharacters2 = this;
		object obj6 = @params[(object)"Func"];
		buyAllCharacters2.returnFunc = ((!(obj6 is string)) ? ((string)RuntimeServices.Coerce(obj6, typeof(string))) : ((string)obj6));
		// An unknown name falls back to index 0.
		this.setCharacter(this.characterNameToId(text));
		((!this.gameObject) ? null : this.gameObject.transform).localScale = new Vector3(0.1f, 0.1f, 0.1f);
		GameObject gameObject = this.gameObject;
		Hash hash = new Hash();
		((Hashtable)hash).Add((object)"scale", (object)Vector3.one);
		((Hashtable)hash).Add((object)"time", (object)0.6f);
		((Hashtable)hash).Add((object)"islocal", (object)true);
		((Hashtable)hash).Add((object)"easetype", (object)"easeOutBack");
		((Hashtable)hash).Add((object)"oncompletetarget", (!this.gameObject) ? null : this.gameObject);
		((Hashtable)hash).Add((object)"oncomplete", (object)"animCharacter");
		iTween.ScaleTo(gameObject, (Hashtable)hash);
	}
	
	
	/// <summary>
	/// The widget path is found with GameObject.Find, which only finds active objects. Only the
	/// first child is destroyed, and Destroy takes effect at frame end, so the old model still
	/// exists this frame. id must index characterPrefabs.
	/// </summary>
	public virtual void setCharacter(int id)
	{
		GameObject gameObject = null;
		GameObject gameObject2 = null;
		gameObject = GameObject.Find("BuyAllCharacters/CharacterWidget/SelectCharacter");
		bool flag = gameObject.transform.childCount > 0;
		if (flag)
		{
			UnityEngine.Object.Destroy((!gameObject.transform.GetChild(0)) ? null : ((Component)gameObject.transform.GetChild(0)).gameObject);
		}
		gameObject2 = NGUITools.AddChild(gameObject, this.characterList.characterPrefabs[id]);
		NGUITools.SetChildLayer(gameObject2.transform, LayerMask.NameToLayer("NGUI"));
		((Animator)gameObject2.GetComponent(typeof(Animator))).runtimeAnimatorController = this.animalAnimations;
		gameObject2.AddComponent(typeof(animationControllerCharChooser));
		int num = 2;
		Vector3 localPosition = gameObject2.transform.localPosition;
		float num2;
		localPosition.z = (float)(num2 = (float)num);
		Vector3 localPosition2;
		gameObject2.transform.localPosition = (localPosition2 = localPosition);
	}
	
	
	/// <summary>
	/// The loop is bounded by characterPrefabs but reads characterNames, so characterNames must be
	/// at least as long. The last match wins; no match returns 0.
	/// </summary>
	public virtual int characterNameToId(string findName)
	{
		int num = default(int);
		int num2 = 0;
		for (num = 0; num < this.characterList.characterPrefabs.Length; num++)
		{
			bool flag = this.characterList.characterNames[num] == findName;
			if (flag)
			{
				num2 = num;
			}
		}
		return num2;
	}
	
	
	public virtual void animCharacter()
	{
	}
	
	
	/// <summary>
	/// The result arrives later through the purchase events; the quick message only covers the
	/// wait.
	/// </summary>
	public virtual void buttonPurchase()
	{
		global::SIS.IAPManager.PurchaseProduct(this.iapIdentifier);
		Hash hash = new Hash();
		((Hashtable)hash).Add((object)"Info", (object)I2.Loc.LocalizationManager.GetTermTranslation("CONTACTING_STORE"));
		((Hashtable)hash).Add((object)"Placement", (object)"Bottom");
		Hashtable hashtable = (Hashtable)hash;
		GameObject.Find("Panel-QuickMessage").SendMessage("open", hashtable);
	}
	
	
	public virtual void buttonPurchaseAll()
	{
		global::SIS.IAPManager.PurchaseProduct(this.unlockAllBundleId);
		Hash hash = new Hash();
		((Hashtable)hash).Add((object)"Info", (object)I2.Loc.LocalizationManager.GetTermTranslation("CONTACTING_STORE"));
		((Hashtable)hash).Add((object)"Placement", (object)"Bottom");
		Hashtable hashtable = (Hashtable)hash;
		GameObject.Find("Panel-QuickMessage").SendMessage("open", hashtable);
	}
	
	
	public virtual void exitButton()
	{
		bool flag = this.returnGO != null && this.returnFunc != string.Empty;
		if (flag)
		{
			this.returnGO.SendMessage(this.returnFunc, false);
		}
		this.closeRequester();
	}
	
	
	/// <summary>
	/// Shrinks to 0.1 over 0.3 s. requesterGO is deactivated only in endCloseRequester, after the
	/// tween.
	/// </summary>
	public virtual void closeRequester()
	{
		GameObject gameObject = this.gameObject;
		Hashtable hashtable = (Hashtable)new Hash();
		hashtable.Add("scale", new Vector3(0.1f, 0.1f, 0.1f));
		hashtable.Add("time", 0.3f);
		hashtable.Add("islocal", true);
		hashtable.Add("easetype", "easeInQuad");
		hashtable.Add("oncompletetarget", (!this.gameObject) ? null : this.gameObject);
		hashtable.Add("oncomplete", "endCloseRequester");
		iTween.ScaleTo(gameObject, hashtable);
	}
	
	
	public virtual void endCloseRequester()
	{
		this.requesterGO.SetActive(false);
	}
	
	
	/// <summary>
	/// Callback from the failure info requester: puts an active chooser panel back at y 0.
	/// </summary>
	public virtual void showCharChooser()
	{
		bool flag = this.chooserPanel.activeInHierarchy;
		if (flag)
		{
			int num = 0;
			Vector3 localPosition = this.chooserPanel.transform.localPosition;
			float y;
			localPosition.y = (float)(y = (float)num);
			Vector3 localPosition2;
			this.chooserPanel.transform.localPosition = (localPosition2 = localPosition);
		}
	}
	
	
	public virtual void purchaseFailed(string action)
	{
		Debug.Log(RuntimeServices.op_Addition("PURCHASE FAILED: ", action));
		bool flag = this.chooserPanel.activeInHierarchy;
		if (flag)
		{
			// Moves the chooser panel out of view while the error shows; showCharChooser restores
			// it when the info requester calls back.
			int num = -3000;
			Vector3 localPosition = this.chooserPanel.transform.localPosition;
			float y;
			localPosition.y = (float)(y = (float)num);
			Vector3 localPosition2;
			this.chooserPanel.transform.localPosition = (localPosition2 = localPosition);
		}
		Hashtable hashtable = (Hashtable)new Hash();
		hashtable.Add("Info", RuntimeServices.op_Addition(RuntimeServices.op_Addition(I2.Loc.LocalizationManager.GetTermTranslation("IAP_ERROR"), ": "), action));
		hashtable.Add("Go", (!this.gameObject) ? null : this.gameObject);
		hashtable.Add("Func", "showCharChooser");
		Hashtable hashtable2 = hashtable;
		GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", hashtable2);
	}
	
	
	/// <summary>
	/// Reports true before closing; action is only logged.
	/// </summary>
	public virtual void purchaseSuccessfull(string action)
	{
		Debug.Log(RuntimeServices.op_Addition("PURCHASE SUCCESSFULL: ", action));
		bool flag = this.returnGO != null && this.returnFunc != string.Empty;
		if (flag)
		{
			this.returnGO.SendMessage(this.returnFunc, true);
		}
		this.closeRequester();
	}
	
	
	public virtual void Main()
	{
	}
}
