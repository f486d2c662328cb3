/*
 * Runs a yes/no popup offering a character for one game at a price. open reads Price, Go, Func, id
 * and charName from the hashtable, shows the price, builds a translation term from the name,
 * spawns the character preview and scales the panel up from a tenth of its size. The answer goes
 * back by SendMessage to the stored object and method, then the panel shrinks and is deactivated
 * when the shrink tween ends.
 */
using UnityEngine;
using System.Collections;
using SIS;

[System.Serializable]
public class purchaseCharacter : MonoBehaviour {

	private GameObject			returnGO;
	private string				returnFunc = "";

	public GameObject			requesterGO;
	public UILabel				headerText;
	public UILabel				priceText;
	public	UILabel				testCharacter;
	public CharacterList		characterList;
	public	RuntimeAnimatorController animalAnimations;

	public void open(Hashtable parameters)
		{
		int 	coins = (int) parameters["Price"];
		priceText.text = "" + coins;
		
		// Get coins number from DB
		//
		int c = DBManager.GetFunds("Coins");

		returnGO = (GameObject) parameters["Go"];
		returnFunc = (string) parameters["Func"];
		requesterGO.SetActive(true);
		setCharacter ((int) parameters["id"]);
		string 	nameTerm = (string) parameters["charName"];
		nameTerm = nameTerm.ToUpper();
		// Example: charName "Red Fox" becomes the term CHARNAME_RED_FOX.
		nameTerm = "CHARNAME_" + nameTerm.Replace (" ", "_");
		headerText.text = I2.Loc.LocalizationManager.GetTermTranslation(nameTerm);
		testCharacter.text = I2.Loc.LocalizationManager.GetTermTranslation("USE100COINS") + " '" + I2.Loc.LocalizationManager.GetTermTranslation(nameTerm) + "' " + I2.Loc.LocalizationManager.GetTermTranslation("FOR_ONE_GAME")+ " ?";
		
		gameObject.transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.6f, "islocal", true, "easetype", "easeOutBack", "oncompletetarget", gameObject, "oncomplete", "animCharacter"));
		}

	public void setCharacter(int id)
	{
	GameObject	selCharParent;
	GameObject	selChar;

	selCharParent = GameObject.Find ("PurchaseCharacter/CharacterWidget/SelectCharacter");
	// Only the first child is removed, and Destroy takes effect at the end of the frame, so the
	// old preview still exists while the new one is added.
	if (selCharParent.transform.childCount > 0) Destroy (selCharParent.transform.GetChild (0).gameObject);
	selChar = NGUITools.AddChild (selCharParent, characterList.characterPrefabs[id]);
	NGUITools.SetChildLayer(selChar.transform, LayerMask.NameToLayer("NGUI"));
	((Animator)selChar.GetComponent (typeof(Animator))).runtimeAnimatorController = animalAnimations;
	selChar.AddComponent (typeof(animationControllerCharChooser));
	int z = 2;
	// Keeps the x and y that AddChild gave and sets only local z to 2.
	selChar.transform.localPosition = new Vector3 (selChar.transform.localPosition.x, selChar.transform.localPosition.y, z);
	}
	
	void animCharacter () {
		}

	void buttonYNPressed (GameObject obj)
		{
		AudioController.Play("Button");
		bool answer = false;
		if (obj.name == "ButtonYes") answer = true;
		// The answer is true only for an object named ButtonYes; nothing is sent if open never
		// stored a target and method.
		if (returnGO != null && returnFunc != "") returnGO.SendMessage (returnFunc, answer);
		closeRequester();
		}
	
	void closeRequester ()
		{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3 (0.1f, 0.1f, 0.1f), "time", 0.3f, "islocal", true, "easetype", "easeInQuad", "oncompletetarget", gameObject, "oncomplete", "endCloseRequester"));
		}

		void endCloseRequester ()
		{
		requesterGO.SetActive(false);
		}
}
