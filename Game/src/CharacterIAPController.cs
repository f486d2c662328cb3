/*
 * Keeps character purchase records in step with store callbacks. On Start six characters are
 * written as purchased under both their bare name and the bundle-prefixed id, then saved. While
 * enabled it listens to IAPManager's success and failure events. A success is written to
 * DBManager, the character chooser is refreshed, the bought character bounces and spins with a
 * sound, and an analytics event is posted. When restorePurchasesCalled is true, the next success
 * opens a three-second window in which analytics posting is held back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using I2.Loc;
using SIS;

[System.Serializable]
public class CharacterIAPController : MonoBehaviour {

public AudioClip winCharacterSound;
	
private GameObject tweeningCharacter;

/// <summary>
/// Cleared by a failed purchase and by the first successful callback after it was set.
/// </summary>
public bool restorePurchasesCalled;
/// <summary>
/// Seconds left in the analytics-suppression window; it only counts down while restoreTimerTrigger
/// is true.
/// </summary>
float restoreTimer;
bool restoreTimerTrigger;


	// Use this for initialization
	public virtual void Start () {

        
        unlockFreeCharacter("leo");
        unlockFreeCharacter("owl");
        unlockFreeCharacter("gorilla");
        unlockFreeCharacter("rhino");
        unlockFreeCharacter("bunny");
        unlockFreeCharacter("turtle");
        DBManager.Save();
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
		if(restoreTimerTrigger){
			
			// Once the timer drops below zero the trigger is cleared, and later purchases post
			// analytics again.
			restoreTimer -= Time.deltaTime;
			if(restoreTimer >= 0)
				return;
			else
				restoreTimerTrigger = false;
		}
	
	
	}





    public virtual void OnEnable() {
       // Subscribing here and unsubscribing in OnDisable keeps one handler per enable, so a
       // re-enabled controller does not receive each event twice.
       SIS.IAPManager.purchaseFailedEvent += purchaseFailed;
       SIS.IAPManager.purchaseSucceededEvent += iapCharacterPurchased;

    }

	// Remove listeners when disabling
	public virtual void OnDisable() {
		SIS.IAPManager.purchaseFailedEvent -= purchaseFailed;
		SIS.IAPManager.purchaseSucceededEvent -= iapCharacterPurchased;
	}




	
	
	
		
	public virtual void purchaseFailed( string action  ){
		
		Debug.Log("CharacterIAPController: purchase failed");
		// Clearing the flag stops a later ordinary purchase from opening the analytics-suppression
		// window.
		restorePurchasesCalled = false;
	}


	public virtual void unlockFreeCharacter( string productId  ){


		// The bundle identifier is looked up by object name on each call, so a GameFunctions
		// object must be in the scene.
		string BundleIdentifier = GameObject.Find("GameFunctions").GetComponent<GameFunctions>().bundleIdentifier;



		// Both key forms are stored: for "leo" with bundle "a.b" these are "leo" and "a.b.leo".
		// The isPurchased checks skip ids that are already set.
		if(!DBManager.isPurchased(productId))
			DBManager.SetToPurchased(productId);




		if(!(DBManager.isPurchased(BundleIdentifier + "." + productId)))
			DBManager.SetToPurchased(BundleIdentifier + "."+ productId);




	}


	

	// Raised when an IAP is purchased, do all necessary changes in your game like add reward, save to database, change UI etc..
	public virtual void iapCharacterPurchased( string id  ){



		// The window opens before the analytics check at the end of this method, so the callback
		// that opens it is not tracked either.
		if(restorePurchasesCalled){

			restorePurchasesCalled  =false;
			restoreTimerTrigger = true;
			restoreTimer = 3;
		}


		string productId = null;



		// The unlock-all product goes through unlockAll, which writes every character itself.
		if(id == "com.dormeza.ludo3d.unlockall"){

			unlockAll();

		}
		else if(id == "restore"){
			

		}
		else{



            //check if purchased id is in Database
            if (IAPManager.GetIAPObject(id) != null)
                DBManager.SetToPurchased(id);


            string BundleIdentifier = GameObject.Find("GameFunctions").GetComponent<GameFunctions>().bundleIdentifier;

			// The bundle prefix is stripped to get the bare character key: "a.b.fox" becomes
			// "fox". Each form is marked only if IAPManager knows an object for it.
			productId  = id.Replace(BundleIdentifier+".", string.Empty);

            if (IAPManager.GetIAPObject(productId) != null)
                DBManager.SetToPurchased(productId);



			DBManager.Save();
		}

		



		GameObject panelGO;
		// The chooser may not be open, in which case the refresh and the animation are both
		// skipped.
		panelGO = GameObject.Find("Panel-CharacterChooser/ScrollView-CMS");


		if(panelGO != null){
			// The chooser is refreshed before the animation, so it already shows the new purchase.
			panelGO.SendMessage("updateCharacters");



			if(id != "restore" && id != "com.dormeza.ludo3d.unlockall"){


				string characterName = id.Replace(GameObject.Find("GameFunctions").GetComponent<GameFunctions>().bundleIdentifier+".", string.Empty);

			


				panelGO = GameObject.Find("Panel-CharacterChooser/ScrollView-CMS");


				for(int n=0; n < panelGO.transform.childCount; n++){

					// Child names are lowercased before being compared with the bare id, so a
					// child named "Fox" matches "fox". If several children match, the last one
					// wins.
					if((panelGO.transform.GetChild(n).name).ToLower() == characterName)
						tweeningCharacter = GameObject.Find("Panel-CharacterChooser/ScrollView-CMS/"+panelGO.transform.GetChild(n).name+"/SelectCharacter");
				}
			

				if(tweeningCharacter != null){

					// The first child of SelectCharacter is the object that gets animated.
					tweeningCharacter = tweeningCharacter.transform.GetChild(0).gameObject;


					NGUITools.PlaySound(winCharacterSound, 1, 1);


					// The character rises to local y 0.5 over 0.5 s; oncomplete then calls
					// tweenCharacterDown to bring it back. At the same time it makes one full turn
					// about Y over 0.8 s.
					iTween.MoveTo(tweeningCharacter, iTween.Hash("y" , 0.5f , "time" , 0.5f , "islocal" , true, "easetype" , "easeOutCubic", "oncomplete" , "tweenCharacterDown" , "oncompletetarget" , gameObject));

					iTween.RotateBy(tweeningCharacter , new Vector3(0, 1, 0), 0.8f);
				}
			}
	
		}



		//Post Information to Analytics

		if(id != "restore"){
			#region Analytics Stuff
			// Name is the bare product id, or "unlockall" for the unlock-all product.
			Dictionary<string, object> customEvent = new Dictionary<string, object>();
			
			if(id != "com.dormeza.ludo3d.unlockall")
				customEvent["Name"] = productId;
			else
				customEvent["Name"] = "unlockall";
			//track who bought what here

	
			if(!restoreTimerTrigger)
        		UnityEngine.Analytics.Analytics.CustomEvent("Shop_IAP_Completed", customEvent);
			#endregion
		}

	}



	/// <summary>
	/// Marks the unlock-all product and fifteen characters, each both with a literal prefix and as
	/// a bare name, then saves.
	/// </summary>
	public virtual void unlockAll(){

		DBManager.SetToPurchased("com.dormeza.ludo3d.unlockall");
	    DBManager.SetToPurchased("com.dormeza.ludo3d.badger");
		DBManager.SetToPurchased("com.dormeza.ludo3d.bear");
		DBManager.SetToPurchased("com.dormeza.ludo3d.beaver");
		DBManager.SetToPurchased("com.dormeza.ludo3d.bull");
		DBManager.SetToPurchased("com.dormeza.ludo3d.chicken");
		DBManager.SetToPurchased("com.dormeza.ludo3d.croc");
		DBManager.SetToPurchased("com.dormeza.ludo3d.fox");
		DBManager.SetToPurchased("com.dormeza.ludo3d.tiger");
		DBManager.SetToPurchased("com.dormeza.ludo3d.kitten");
		DBManager.SetToPurchased("com.dormeza.ludo3d.penguingirl");
		DBManager.SetToPurchased("com.dormeza.ludo3d.penguinboy");
		DBManager.SetToPurchased("com.dormeza.ludo3d.platypus");
		DBManager.SetToPurchased("com.dormeza.ludo3d.polarbear");
		DBManager.SetToPurchased("com.dormeza.ludo3d.puppy");
		DBManager.SetToPurchased("com.dormeza.ludo3d.snowman");

        DBManager.SetToPurchased("badger");
        DBManager.SetToPurchased("bear");
        DBManager.SetToPurchased("beaver");
        DBManager.SetToPurchased("bull");
        DBManager.SetToPurchased("chicken");
        DBManager.SetToPurchased("croc");
        DBManager.SetToPurchased("fox");
        DBManager.SetToPurchased("tiger");
        DBManager.SetToPurchased("kitten");
        DBManager.SetToPurchased("penguingirl");
        DBManager.SetToPurchased("penguinboy");
        DBManager.SetToPurchased("platypus");
        DBManager.SetToPurchased("polarbear");
        DBManager.SetToPurchased("puppy");
        DBManager.SetToPurchased("snowman");


        DBManager.Save();

	}

	
	/// <summary>
	/// Second half of the bounce: eases back to local y 0, then sends showButtonsAfterCarouselDone
	/// to this GameObject.
	/// </summary>
	public virtual void tweenCharacterDown(){
		
		iTween.MoveTo(tweeningCharacter, iTween.Hash("y" , 0f , "time" , 0.5f , "islocal" , true, "easetype" , "easeInCubic", "oncomplete" , "showButtonsAfterCarouselDone" , "oncompletetarget" , gameObject));
		
	}


	/// <summary>
	/// Starts the store purchase and shows a "contacting store" message at the bottom. The result
	/// arrives later through the events subscribed in OnEnable.
	/// </summary>
	public virtual void buyCharacter( string iapId  ){


		IAPManager.PurchaseProduct(iapId);
        Boo.Lang.Hash quickMessage = new Boo.Lang.Hash();
        quickMessage.Add("Info", LocalizationManager.GetTermTranslation("CONTACTING_STORE"));
        quickMessage.Add("Placement", "Bottom");
        GameObject.Find("Panel-QuickMessage").SendMessage("open", quickMessage);


	}


	public virtual void Main(){}
}
