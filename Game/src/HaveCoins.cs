/*
 * Opens the IAP shop from an add-coins button. An active chooser panel is moved off screen first,
 * and the shop is asked to call shopExit here on close, which moves the panel back to y 0.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HaveCoins : MonoBehaviour {

public GameObject chooserPanel;


	
	public virtual void addCoinsButton(){

		
		if(chooserPanel.activeInHierarchy){
			Vector3 tempPos = 		chooserPanel.transform.localPosition;
			// The panel is only moved while active; shopExit applies the same check before putting
			// it back.
			tempPos.y = -3000;
			chooserPanel.transform.localPosition =		tempPos;
		}
		
		Hashtable iapData = new Hashtable();
		iapData.Add("Go", 	gameObject);
		iapData.Add("Func", "shopExit");		
		
		
		GameObject.Find("Panel-IAP").SendMessage("showIAP", iapData);		
	}


	public virtual void shopExit(){
		if(chooserPanel.activeInHierarchy){
			Vector3 tempPos = 		chooserPanel.transform.localPosition;
			tempPos.y = 0;
			chooserPanel.transform.localPosition =		tempPos;
		}
	}	



	public virtual void Main(){}
}
