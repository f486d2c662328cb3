/*
 * Shows a popup that lists two or three players by name, id and platform, and sends the chosen
 * player's id to the LudoGame object. Start saves the background's height so that showMultipleUser
 * can restore it after shrinking the popup for two players. Choosing a player runs closeRequester,
 * whose tween then calls endCloseRequester.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using System;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class LobbyMultipleUsers : MonoBehaviour
{
	public virtual void Start()
	{
		// Saved before showMultipleUser can change the height to 320.
		fullHeight = spriteBG.height;
	}
	
	public virtual void showMultipleUser(Hashtable @params)
	{
		string username = (string)@params["name0"];
		string Os = getOS(username);
		// The shown name drops its first three characters, and getOS reads the first of these.
		userLabels[0].text = username.Substring(3) + " (id=" + @params["id0"] + ")" + Os;
		username = (string)@params["name1"];
		Os = getOS(username);
		userLabels[1].text = username.Substring(3) + " (id=" + @params["id1"] + ")" + Os;
		// An id2 of 0 means there is no third player, so the background shrinks and the third row
		// is hidden; with a third player it has its full height again.
		if (RuntimeServices.EqualityOperator(@params["id2"], 0))
		{
			spriteBG.height = 320;
			user2GO.SetActive(false);
		}
		else
		{
			spriteBG.height = fullHeight;
			user2GO.SetActive(true);
			username = (string)@params["name2"];
			Os = getOS(username);
			userLabels[2].text = username.Substring(3) + " (id=" + @params["id2"] + ")" + Os;
		}
		requesterGO.SetActive(true);
		gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		iTween.ScaleTo(gameObject, new Hash { { "scale", Vector3.one }, { "time", 0.6f }, { "islocal", true }, { "easetype", "easeOutBack" } });
	}
	
	public virtual string getOS(string username)
	{
		string Os = string.Empty;
		if (username.Substring(0, 1) == "A")
		{
			Os = " Android";
		}
		if (username.Substring(0, 1) == "I")
		{
			Os = " iOS";
		}
		return Os;
	}
	
	public virtual void selectedUsername(string button)
	{
		// The character at index 4 of the button name is the player id, so "user2" gives 2.
		int playerId = UnityBuiltins.parseInt(button.Substring(4, 1));
		closeRequester();
		GameObject.Find("LudoGame").SendMessage("afterMutipleUsersSelection", playerId);
	}
	
	public virtual void closeRequester()
	{
		// iTween calls endCloseRequester only when the shrink finishes, so the requester is hidden
		// after the animation.
		iTween.ScaleTo(gameObject, new Hash { { "scale", new Vector3(0.1f, 0.1f, 0.1f) }, { "time", 0.3f }, { "islocal", true }, { "easetype", "easeInQuad" }, { "oncompletetarget", gameObject }, { "oncomplete", "endCloseRequester" } });
	}
	
	public virtual void endCloseRequester()
	{
		requesterGO.SetActive(false);
	}
	
	public virtual void Main()
	{
	}
	
	public GameObject user2GO;
	
	public UILabel[] userLabels;
	
	public UISprite spriteBG;
	
	int fullHeight;
	
	public GameObject requesterGO;
}
