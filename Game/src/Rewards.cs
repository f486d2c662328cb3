/*
 * Runs a rewards popup. open stores a caller object and message name from the Hashtable, shows the
 * requester, optionally resizes its background, and scales the panel up from 0.1 with iTween. It
 * also sets the first reward row from the saved friendsRewarded count. closeButton scales the
 * panel down, and iTween then calls endCloseRequester, which hides the requester and notifies the
 * caller.
 */
using UnityEngine;
using System.Collections;

public class Rewards : MonoBehaviour
{
    private GameObject returnGO;
    private string returnFunc = string.Empty;
	
	public GameObject requesterGO;
	public GameObject[] rewardCheckMarks;
	public UILabel[] rewardLabels;	
	
	public void open(Hashtable thisParams)
	{	
		// These two values are kept for endCloseRequester, so open has to run before a close can
		// report back to the caller.
		returnGO = (GameObject)thisParams["Go"]; 
		returnFunc = (string)thisParams["Func"];	
		
		requesterGO.SetActive(true);
		
    	// Find returns null when nothing active matches this path, and the null checks below then
    	// skip the resize.
    	GameObject block = GameObject.Find("RequesterRewards/Sprite-BG");
	    // Width and Height are optional keys, and the unboxing cast needs a boxed int.
	    if (thisParams["Width"] != null && block != null) block.GetComponent<UISprite>().width = (int)thisParams["Width"]; 
 	    if (thisParams["Height"] != null && block != null) block.GetComponent<UISprite>().height = (int)thisParams["Height"];		
		
		gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		iTween.ScaleTo(gameObject, new Hashtable() 
		{
			{"scale", Vector3.one},
			{"time", 0.6f},
			{"islocal", true},
			{"easetype", "easeOutBack"}
		});

		int friendsRewarded = SIS.DBManager.GetPlayerData("friendsRewarded").AsInt;
		
		// The check mark shows from two rewarded friends upward, so a count of 1 hides it and 2
		// shows it.
		if(friendsRewarded >= 2) rewardCheckMarks[0].SetActive(true);
		else rewardCheckMarks[0].SetActive(false);
		
		rewardLabels[0].text = I2.Loc.LocalizationManager.GetTermTranslation("LOBBY_REWARDS_WHENADDED")+" 2 "+I2.Loc.LocalizationManager.GetTermTranslation("FRIENDS");
	}	

	public void closeButton()
	{
		iTween.ScaleTo(gameObject, new Hashtable() 
		{
			{"scale", new Vector3(0.1f, 0.1f, 0.1f)},
			{"time", 0.3f},
			{"islocal", true},
			{"easetype", "easeInQuad"},
			{"oncompletetarget", gameObject},
			{"oncomplete", "endCloseRequester"} // Close call
		});	
	}
	
	public void endCloseRequester()
	{
		requesterGO.SetActive(false);
		// No message is sent when the caller passed no object or an empty function name.
		if (returnGO != null && returnFunc != string.Empty) returnGO.SendMessage(returnFunc);
	}
}
