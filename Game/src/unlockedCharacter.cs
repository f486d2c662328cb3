/*
 * Shows a popup announcing an unlocked character with a preview and its name. open reads Go, Func
 * and id from the hashtable, activates the panel, spawns the preview from
 * characterList.characterPrefabs[id], takes the name from characterNames at the same index, and
 * scales the panel up from a tenth with an easeOutBack tween. Pressing OK sends the stored method
 * to the stored object with no argument, then the panel shrinks and is deactivated when that tween
 * ends.
 */
using UnityEngine;
using System.Collections;
using SIS;

[System.Serializable]
public class unlockedCharacter : MonoBehaviour {

	private GameObject			returnGO;
	private string				returnFunc = "";

	public GameObject			requesterGO;
	public UILabel				characterName;
	public 	CharacterList		characterList;
	public	RuntimeAnimatorController animalAnimations; 


	public void open(Hashtable parameters)
		{
		returnGO = (GameObject) parameters["Go"];
		returnFunc = (string) parameters["Func"];
		requesterGO.SetActive(true);
		setCharacter ((int) parameters["id"]);
		// characterNames and characterPrefabs must line up by index, since one id picks from both.
		characterName.text = characterList.characterNames[(int) parameters["id"]];
		
		gameObject.transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.6f, "islocal", true, "easetype", "easeOutBack", "oncompletetarget", gameObject, "oncomplete", "animCharacter"));
	}

	public void setCharacter(int id)
	{
	GameObject	selCharParent;
	GameObject	selChar;

	selCharParent = GameObject.Find ("UnlockCharacter/CharacterWidget/SelectCharacter");
	if (selCharParent.transform.childCount > 0) Destroy (selCharParent.transform.GetChild (0).gameObject);
	selChar = NGUITools.AddChild (selCharParent, characterList.characterPrefabs[id]);
	NGUITools.SetChildLayer(selChar.transform, LayerMask.NameToLayer("NGUI"));
	((Animator)selChar.GetComponent (typeof(Animator))).runtimeAnimatorController = animalAnimations;
	selChar.AddComponent (typeof(animationControllerCharChooser));
	int z = 2;
	selChar.transform.localPosition = new Vector3 (selChar.transform.localPosition.x, selChar.transform.localPosition.y, z);
	}
	
	void animCharacter () {
		}

	void buttonOKPressed () {
		if (returnGO != null && returnFunc != "") returnGO.SendMessage (returnFunc);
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
