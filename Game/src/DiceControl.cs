using UnityEngine;

/// <summary>
/// The dice on the board: a tap hands the roll to LudoGame.
/// </summary>
[System.Serializable]
public class DiceControl : MonoBehaviour {

	void OnMouseDown ()
	{
		GameObject.Find("LudoGame").GetComponent<LudoGame>().rollDice();
	}
}
