/*
 * Drives the shop panel. showIAP stores a callback object and method name, slides the offers in
 * from below, and, when the full shop is present, refreshes the free-offer buttons and the
 * localized titles of three items. closeIAP drops the panel out of view, sends the stored method
 * name to the stored object, then clears the name so a second close sends nothing. buyAndClose
 * shows a contacting-store message and closes.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class IAP : MonoBehaviour {


	//function to call when closing the shop

	GameObject 			returnGO;
	/// <summary>
	/// Empty means no close callback is pending.
	/// </summary>
	string				returnFunc = string.Empty;




	//Object which holds the offers
	public GameObject 	offset;
	public UIScrollBar 	scrollBar;
	
	public GameObject 	freeOffersGO;
	

	
	// Use this for initialization
	public virtual void Start () {

		offset.SetActive(true);
		
	}


	//called from panel IAP event (open button) - call to update prices and activate and deactivate the video ads
	public virtual void showIAP( Hashtable @params  ){

		GameObject go = null;

		// A missing key yields null, which leaves no callback; an entry of another type makes the
		// cast throw.
		returnGO = 						(GameObject) @params["Go"];

		returnFunc = 					(string)@params["Func"];

		
		Vector3 tempPos = 				offset.transform.localPosition;
		// The panel starts at local y -500 and tweens to 0 over 0.3 s.
		tempPos.y = -500;
		offset.transform.localPosition = 		tempPos;


		iTween.MoveTo(offset, iTween.Hash("y" , 0 , "time" , 0.3f , "islocal" , true, "easetype" , "easeOutQuad"));

		
		if(UnityEngine.GameObject.Find("IAP-Full") != null){
			

			scrollBar.value = 0.002f;
			
			
			
			freeOffersGO.SendMessage("UpdateAvailableButtons");
			
			
			
			// Each title is replaced with its localized term only if that item is found.
			go = GameObject.Find("IAPItem 000/Title");
			if(go != null)
				((UILabel)go.GetComponent("UILabel")).text = I2.Loc.LocalizationManager.GetTermTranslation("COINS0");
			
			go = GameObject.Find("IAPItem 001/Title");
			if(go != null)
				((UILabel)go.GetComponent("UILabel")).text = I2.Loc.LocalizationManager.GetTermTranslation("COINSBAG");
			
			go = GameObject.Find("IAPItem 002/Title");
			if(go != null)
				((UILabel)go.GetComponent("UILabel")).text = I2.Loc.LocalizationManager.GetTermTranslation("COINSCHEST");
				
		}

		// The free-offers-only variant is refreshed whether or not IAP-Full exists.
		go = GameObject.Find("FreeOffersOnly");
		if(go != null) go.SendMessage("UpdateAvailableButtons");
		


	}
	
	
	//close menu called from IAP's close button
	public virtual void  closeIAP (){



		AudioController.Play("Button");

		Vector3 tempPos = 					offset.transform.localPosition;
		tempPos.y = -3000;
		offset.transform.localPosition =		tempPos;
		
		
		// The callback fires only when both the object and the method name are set.
		if(returnGO != null && returnFunc != string.Empty)
			returnGO.SendMessage(returnFunc);

		returnFunc = string.Empty;
		
	}
	


	public virtual void buyAndClose( string buttonName  ){

		Boo.Lang.Hash quickMessage = new Boo.Lang.Hash();
		quickMessage.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("CONTACTING_STORE"));
		quickMessage.Add("Placement", "Bottom");
		GameObject.Find("Panel-QuickMessage").SendMessage("open", quickMessage);

		closeIAP();
		
	}

	



	public virtual void Main(){}
}
