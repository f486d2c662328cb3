using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The game's requesters, one on each panel object: Panel-RequesterInfoOK (also
/// Panel-RequesterInfoOK-Scroll, Panel-RequesterShare, Panel-RequesterInstructions-Scroll),
/// Panel-RequesterYesNo, Panel-RequesterMenu, Panel-QuickMessage and Panel-Social. open shows
/// requesterGO with the keys its caller gives (Header, Info, Menu, Width, Height, ScrollHeight,
/// BG, Placement, Duration, CloseType, Go, Func); a key left out brings back what the panel
/// showed before its first open. The buttons send okPressed, yesPressed, noPressed,
/// menuItemPressed(index) or closePressed to the panel: the panel starts to close and sends Func
/// to Go, with nothing for OK, true or false for yes or no, the index for a menu item.
/// </summary>
[System.Serializable]
public class Requester : MonoBehaviour {

	private GameObject		returnGO;
	private string			returnFunc = string.Empty;
	private bool			closeOnSelect = true;
	private bool			closing;
	private int				openCount;

	public GameObject		requesterGO;
	public UILabel			headerLabel;
	public UILabel			infoLabel;
	public UISprite			spriteBG;
	public UISprite			scrollArea;
	/// <summary>
	/// Shown behind the requester when the caller passes BG 1.
	/// </summary>
	public GameObject		background;
	/// <summary>
	/// The menu's item buttons and their labels; items beyond the Menu given are hidden.
	/// </summary>
	public GameObject[]		menuButtons;
	public UILabel[]		menuLabels;
	/// <summary>
	/// Seconds shown before the panel closes by itself when the caller gives no Duration; 0 waits
	/// for a button.
	/// </summary>
	public float			duration;
	/// <summary>
	/// How far up (Placement "Top") or down ("Bottom") the requester sits.
	/// </summary>
	public float			placementY = 250;

	private bool			defaultsKept;
	private string			defaultHeader;
	private string			defaultInfo;
	private int				defaultWidth;
	private int				defaultHeight;
	private int				defaultScrollHeight;
	private float			defaultY;

	public void open(Hashtable parameters)
	{
		keepDefaults();
		returnGO = parameters["Go"] as GameObject;
		returnFunc = string.Empty;
		if (parameters["Func"] != null) returnFunc = (string) parameters["Func"];
		// "NoClose" keeps a menu open after an item is chosen; closePressed closes it.
		closeOnSelect = ((string) parameters["CloseType"] != "NoClose");

		if (headerLabel != null) headerLabel.text = (parameters["Header"] != null) ? (string) parameters["Header"] : defaultHeader;
		if (infoLabel != null) infoLabel.text = (parameters["Info"] != null) ? (string) parameters["Info"] : defaultInfo;
		if (spriteBG != null)
			{
			spriteBG.width = (parameters["Width"] != null) ? Convert.ToInt32(parameters["Width"]) : defaultWidth;
			spriteBG.height = (parameters["Height"] != null) ? Convert.ToInt32(parameters["Height"]) : defaultHeight;
			}
		if (scrollArea != null) scrollArea.height = (parameters["ScrollHeight"] != null) ? Convert.ToInt32(parameters["ScrollHeight"]) : defaultScrollHeight;
		if (background != null) background.SetActive(parameters["BG"] != null && Convert.ToInt32(parameters["BG"]) == 1);

		if (menuButtons != null)
			{
			string[] items = new string[0];
			if (parameters["Menu"] != null) items = ((string) parameters["Menu"]).Split(',');
			for (int i = 0; i < menuButtons.Length; i++)
				{
				menuButtons[i].SetActive(i < items.Length);
				if (i < items.Length) menuLabels[i].text = items[i];
				}
			}

		float y = defaultY;
		if ((string) parameters["Placement"] == "Top") y = placementY;
		if ((string) parameters["Placement"] == "Bottom") y = -placementY;
		Vector3 pos = requesterGO.transform.localPosition;
		pos.y = y;
		requesterGO.transform.localPosition = pos;

		closing = false;
		requesterGO.SetActive(true);
		// Starts at 0.1 so the tween grows the panel to full size, as the other requesters do.
		gameObject.transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.6f, "islocal", true, "easetype", "easeOutBack"));

		openCount++;
		float seconds = duration;
		if (parameters["Duration"] != null) seconds = Convert.ToSingle(parameters["Duration"]);
		if (seconds > 0) StartCoroutine(closeAfter(openCount, seconds));
	}

	/// <summary>
	/// Panel-Social's show and hide.
	/// </summary>
	public void show()
	{
		open(new Hashtable());
	}

	public void hide()
	{
		closeRequester();
	}

	public void okPressed()
	{
		answer(null);
	}

	public void yesPressed()
	{
		answer(true);
	}

	public void noPressed()
	{
		answer(false);
	}

	public void menuItemPressed(int index)
	{
		answer(index);
	}

	public void closePressed()
	{
		AudioController.Play("Button");
		closeRequester();
	}

	/// <summary>
	/// The close starts before the caller hears the answer, so a caller that opens this panel
	/// again from its answer keeps it open. Func is cleared on close, so a second press while the
	/// panel shrinks answers nothing.
	/// </summary>
	void answer(object value)
	{
		AudioController.Play("Button");
		GameObject go = returnGO;
		string func = returnFunc;
		if (closeOnSelect || value == null)
			{
			returnFunc = string.Empty;
			closeRequester();
			}
		if (go == null || func == string.Empty) return;
		if (value != null) go.SendMessage(func, value);
		else go.SendMessage(func);
	}

	IEnumerator closeAfter(int openNumber, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		// A later open restarts the time.
		if (openNumber == openCount && !closing) closeRequester();
	}

	void closeRequester()
	{
		closing = true;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3 (0.1f, 0.1f, 0.1f), "time", 0.3f, "islocal", true, "easetype", "easeInQuad", "oncompletetarget", gameObject, "oncomplete", "endCloseRequester"));
	}

	void endCloseRequester()
	{
		// Opened again while it shrank.
		if (!closing) return;
		closing = false;
		requesterGO.SetActive(false);
	}

	void keepDefaults()
	{
		if (defaultsKept) return;
		defaultsKept = true;
		if (headerLabel != null) defaultHeader = headerLabel.text;
		if (infoLabel != null) defaultInfo = infoLabel.text;
		if (spriteBG != null)
			{
			defaultWidth = spriteBG.width;
			defaultHeight = spriteBG.height;
			}
		if (scrollArea != null) defaultScrollHeight = scrollArea.height;
		defaultY = requesterGO.transform.localPosition.y;
	}
}
