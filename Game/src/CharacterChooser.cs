using UnityEngine;
using System.Collections;
using SIS;

/// <summary>
/// The character chooser on Panel-CharacterChooser/ScrollView-CMS: one row per character of
/// CharacterList, named as the character without spaces (e.g. "PolarBear"), made from rowPrefab
/// with the children "SelectCharacter" (the character is put in it), "Label-Name" and "Locked".
/// A character is free to pick when it is owned (the free ones are owned from the start), locked
/// when it is not, and its row is hidden while its secret keeps it back. The rows send
/// characterPressed with their name. A pick goes to guiController.setCharacter, or to
/// onlineSettingsSetCharacter in the online settings; a locked one first opens
/// Panel-BuyOrTryAgain, which sells it or lends it for one game.
/// </summary>
[System.Serializable]
public class CharacterChooser : MonoBehaviour {

	public CharacterList	characterList;
	public GameObject		rowPrefab;
	public float			rowSpacing = 250;

	private GameObject[]	rows;
	private string			lockedCharName = string.Empty;

	/// <summary>
	/// Sent each time guiController shows the chooser.
	/// </summary>
	public void updateData()
	{
		if (rows == null)
			{
			rows = new GameObject[characterList.characterNames.Length];
			for (int id = 0; id < rows.Length; id++)
				{
				rows[id] = NGUITools.AddChild(gameObject, rowPrefab);
				rows[id].name = characterList.characterNames[id].Replace(" ", string.Empty);
				rows[id].transform.localPosition = new Vector3(id * rowSpacing, 0, 0);
				GameObject selChar = NGUITools.AddChild(rows[id].transform.Find("SelectCharacter").gameObject, characterList.characterPrefabs[id]);
				NGUITools.SetChildLayer(selChar.transform, LayerMask.NameToLayer("NGUI"));
				}
			}
		updateCharacters();
	}

	/// <summary>
	/// Also sent by CharacterIAPController after a purchase or a restore.
	/// </summary>
	public void updateCharacters()
	{
		if (rows == null) return;
		characterList.updateSecretUnlockedStates();
		guiController gui = GameObject.Find("LudoGame").GetComponent<guiController>();
		for (int id = 0; id < rows.Length; id++)
			{
			rows[id].SetActive(!characterList.secretLocked[id]);
			rows[id].transform.Find("Label-Name").GetComponent<UILabel>().text = gui.getCharLangName(characterList.characterNames[id]);
			rows[id].transform.Find("Locked").gameObject.SetActive(!isOwned(characterList.characterNames[id]));
			}
	}

	public void characterPressed(string rowName)
	{
		int id = -1;
		for (int n = 0; n < characterList.characterNames.Length; n++)
			if (characterList.characterNames[n].Replace(" ", string.Empty) == rowName) id = n;
		if (id == -1 || characterList.secretLocked[id]) return;

		AudioController.Play("Button");
		string charName = characterList.characterNames[id];
		if (isOwned(charName))
			{
			pick(charName, false);
			return;
			}
		lockedCharName = charName;
		Hashtable buyOrTry = new Hashtable();
		buyOrTry.Add("charName", charName);
		buyOrTry.Add("Go", gameObject);
		buyOrTry.Add("Func", "lockedCharacterAnswer");
		GameObject.Find("Panel-BuyOrTryAgain").SendMessage("open", buyOrTry);
	}

	/// <summary>
	/// Panel-BuyOrTryAgain answers true when the character was bought, or lent for 100 coins or a
	/// video; it took the coins itself, so the seat's try counts as paid, as after the results
	/// screen's restart.
	/// </summary>
	public void lockedCharacterAnswer(bool yes)
	{
		if (!yes) return;
		bool tried = !isOwned(lockedCharName);
		LudoGame ludoGame = GameObject.Find("LudoGame").GetComponent<LudoGame>();
		if (tried && ludoGame.playMode == "Local") ludoGame.tryCharPaid[ludoGame.GetComponent<guiController>().pSettingsSelectedPlayer] = true;
		pick(lockedCharName, tried);
	}

	void pick(string charName, bool tried)
	{
		GameObject ludoGO = GameObject.Find("LudoGame");
		guiController gui = ludoGO.GetComponent<guiController>();
		if (ludoGO.GetComponent<LudoGame>().playMode == "Online") gui.onlineSettingsSetCharacter(charName);
		else gui.setCharacter(charName, tried);
		// Tutorial steps 4 and 8 wait for a character to be picked.
		if (Tutorial.tutor == 4 || Tutorial.tutor == 8) gui.tutorial.SendMessage("doTutorial");
	}

	/// <summary>
	/// Owned under the name lower-cased without spaces, as guiController checks it.
	/// </summary>
	bool isOwned(string charName)
	{
		return DBManager.isPurchased(charName.ToLower().Replace(" ", string.Empty));
	}
}
