using UnityEngine;

public partial class guiController
{
	/// <summary>
	/// Brings Panel-usernameError, whose label the caller has set, over the online settings:
	/// the reverse of usenameErrorMessageOKButton, so the settings are dimmed and their buttons
	/// and the 3D character are out of the way until OK.
	/// </summary>
	public void displayUsernameError()
	{
		GameObject errorPanel = GameObject.Find("Panel-usernameError");
		Vector3 errorPos = errorPanel.transform.localPosition;
		errorPos.y = 0;
		errorPanel.transform.localPosition = errorPos;
		if (this.onlineSettings.activeSelf)
		{
			((UIPanel)this.onlineSettings.GetComponent(typeof(UIPanel))).alpha = 0.3f;
			this.onlineSettingButtons.SetActive(false);
			GameObject character = GameObject.Find("Panel-OnlineSettings/Offset/CharacterWidget/SelectCharacter");
			Vector3 characterPos = character.transform.localPosition;
			characterPos.y = -5000;
			character.transform.localPosition = characterPos;
		}
	}

	/// <summary>
	/// A new scale tween replaces a running one, so this one of no time ends any tween on the
	/// username field and leaves it at full size.
	/// </summary>
	public void stopUsernameTween()
	{
		GameObject nameField = GameObject.Find("Panel-OnlineSettings/Offset/PlayerName");
		if (nameField != null)
		{
			iTween.ScaleTo(nameField, iTween.Hash("scale", Vector3.one, "time", 0f, "islocal", true));
		}
	}

	/// <summary>
	/// Shows the santa hats (objects named "SantaHat" inside a character) of the characters in the
	/// player and online settings and of the pawns when the Christmas setting "christmasSantaHat"
	/// is 1, else hides them.
	/// </summary>
	public void updateSantaHats()
	{
		bool show = PlayerPrefs.GetInt("christmasSantaHat") == 1;
		for (int i = 0; i < 4; i++)
		{
			this.setSantaHats(GameObject.Find("Player" + i + "/Offset/CharacterWidget/SelectCharacter"), show);
		}
		this.setSantaHats(GameObject.Find("Panel-OnlineSettings/Offset/CharacterWidget/SelectCharacter"), show);
		GameObject[] pawns = ((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).allCharacters;
		if (pawns != null)
		{
			for (int i = 0; i < pawns.Length; i++)
			{
				this.setSantaHats(pawns[i], show);
			}
		}
	}

	void setSantaHats(GameObject parent, bool show)
	{
		if (parent == null)
		{
			return;
		}
		for (int i = 0; i < parent.transform.childCount; i++)
		{
			GameObject child = parent.transform.GetChild(i).gameObject;
			if (child.name == "SantaHat")
			{
				child.SetActive(show);
			}
			else
			{
				this.setSantaHats(child, show);
			}
		}
	}
}
