using UnityEngine;

/// <summary>
/// The main menu's language flag: shown with the main menu, hidden when a game or the settings
/// open; setFlag puts the flag of the language in use on it.
/// </summary>
[System.Serializable]
public class tsLanguage : MonoBehaviour {

	public GameObject	flagButton;
	public UISprite		flagSprite;
	/// <summary>
	/// The language in use, which is also the flag's sprite name.
	/// </summary>
	public string		language = "English";

	public void showFlagButton(bool show)
	{
		flagButton.SetActive(show);
	}

	public void setFlag()
	{
		flagSprite.spriteName = language;
	}
}
