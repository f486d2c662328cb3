using UnityEngine;

/// <summary>
/// On each pawn, as DiceControl on the dice: a tap hands the pawn to LudoGame.pawnTapped.
/// </summary>
[System.Serializable]
public class PawnControl : MonoBehaviour {

	void OnMouseDown ()
	{
		GameObject.Find("LudoGame").GetComponent<LudoGame>().pawnTapped(gameObject);
	}
}
