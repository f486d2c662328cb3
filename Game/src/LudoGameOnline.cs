using UnityEngine;
using System.Collections;

/// <summary>
/// LudoGame's online part. Each player rolls and moves on his own turn only (rollDice); his roll
/// and moves reach the others as room messages, which LudoOnlineMessages replays, so every pawn's
/// arrival ends the turn on each side alike.
/// </summary>
public partial class LudoGame {

	/// <summary>
	/// Sent by the pawn that arrives, the own and the replayed alike, and by LudoOnlineMessages
	/// for a roll with which the other player could not move: the local game's turn over.
	/// </summary>
	public void playerTurnOverOnline ()
	{
		playerTurnOver();
	}

	/// <summary>
	/// Sent by OnlinePlay when the other player left the room; username is his name, empty when
	/// he is not a friend. A game still on ends with this player first.
	/// </summary>
	public void gameOverOnline (string username)
	{
		if (!gameActive) return;
		playerDisconnected = true;
		gameActive = false;
		StopAllCoroutines();
		if (winPosition[myID] == 0) winPosition[myID] = 1;
		guiController gui = GetComponent<guiController>();
		Hashtable mess = new Hashtable { { "Info", gui.stripUsernameCode(username) + " " + I2.Loc.LocalizationManager.GetTermTranslation("ONLINE_PLAYERLEFT") }, { "Placement", "Top" }, { "Duration", 3f } };
		GameObject.Find("Panel-QuickMessage").SendMessage("open", mess);
		gui.showResults();
	}
}
