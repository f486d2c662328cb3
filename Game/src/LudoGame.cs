using UnityEngine;
using System.Collections;

/// <summary>
/// The game's state on the object named "LudoGame", beside guiController and OnlinePlay: the
/// seats (character, computer or not, a tried character paid), the turn, pause, the places and
/// the camera. Seat i plays the pawns allCharacters[4 * i] to [4 * i + 3] (red, blue, yellow,
/// green). A turn: a human taps DiceControl (rollDice), then one of his pawns that can move
/// (pawnTapped); a computer seat does both by itself. The pawn's characterController walks the
/// move, captures, and sends playerTurnOver when it arrives; online play is in LudoGameOnline.cs.
/// </summary>
[System.Serializable]
public partial class LudoGame : MonoBehaviour {

	[System.NonSerialized]
	public static bool	gameActive;

	/// <summary>
	/// "Local" or "Online".
	/// </summary>
	public string		playMode = "Local";
	/// <summary>
	/// This player's seat online, -1 in a local game.
	/// </summary>
	public int			myID = -1;
	public int			curPlayer;
	/// <summary>
	/// Per seat; an empty name is an empty seat.
	/// </summary>
	public string[]		playerCharacterName = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
	public bool[]		computerPlayer = new bool[4];
	public bool[]		tryCharPaid = new bool[4];
	/// <summary>
	/// Per seat, 1 for the first place; 0 means not placed.
	/// </summary>
	public int[]		winPosition = new int[4];
	public int[]		charsInGoal = new int[4];
	public bool			playerDisconnected;
	public bool			gamePaused;
	public bool			turnOverOnExitPause;
	/// <summary>
	/// The 16 pawns, each with a characterController.
	/// </summary>
	public GameObject[]	allCharacters;
	public OrbitCam		orbitCam;
	/// <summary>
	/// "Top", "Side" or "Corner", kept in PlayerPrefs by guiController.cameraSettingsAction.
	/// </summary>
	public string		orbitCamMode = "Corner";
	public bool			camFreeMoveEnable;
	/// <summary>
	/// The roll of this turn, 0 until the dice is rolled.
	/// </summary>
	public int			diceRoll;
	private bool		moving;

	void Start ()
	{
		if (PlayerPrefs.HasKey("orbitCamMode")) orbitCamMode = PlayerPrefs.GetString("orbitCamMode");
		camFreeMoveEnable = (PlayerPrefs.GetInt("camFreeMoveEnable") == 1);
	}

	/// <summary>
	/// A saved game (saveLocalGame) is read back once, then dropped; else all pawns start at home.
	/// </summary>
	public void startLudoGame ()
	{
		StopAllCoroutines();
		Transform fields = GameObject.Find("Fields").transform;
		for (int i = 0; i < fields.childCount; i++)
			fields.GetChild(i).GetComponent<FieldStatus>().restart();
		bool saved = (playMode == "Local" && PlayerPrefs.HasKey("SG_Present"));
		for (int seat = 0; seat < 4; seat++)
			{
			if (saved)
				{
				playerCharacterName[seat] = PlayerPrefs.GetString("SG_Character" + seat);
				computerPlayer[seat] = (PlayerPrefs.GetInt("SG_Computer" + seat) == 1);
				GetComponent<guiController>().playerNames[seat] = PlayerPrefs.GetString("SG_Name" + seat);
				}
			winPosition[seat] = saved ? PlayerPrefs.GetInt("SG_Win" + seat) : 0;
			}
		if (saved) curPlayer = PlayerPrefs.GetInt("SG_Player");
		for (int n = 0; n < 16; n++)
			{
			pawn(n).StopAllCoroutines();
			pawn(n).initCharacter();
			if (playerCharacterName[n / 4] != string.Empty) pawn(n).setCharacterPosition(saved ? PlayerPrefs.GetInt("SG_Pos" + n) : -1);
			}
		if (saved) Debug.Log("SAVED GAME LOADED:" + pawnPositions());
		if (saved) PlayerPrefs.DeleteKey("SG_Present");
		PlayerPrefs.Save();
		Transform dice = GameObject.Find("DiceControl").transform;
		dice.position = new Vector3(dice.position.x, 0, dice.position.z);
		gameActive = true;
		gamePaused = false;
		turnOverOnExitPause = false;
		moving = false;
		beginTurn();
	}

	void beginTurn ()
	{
		diceRoll = 0;
		if (!camFreeMoveEnable) setCamPos();
		Debug.Log("TURN: player " + curPlayer + (computerPlayer[curPlayer] ? " (computer)" : ": tap the dice"));
		if (computerPlayer[curPlayer]) StartCoroutine(computerTurn());
	}

	/// <summary>
	/// Sent by DiceControl when the player taps the dice.
	/// </summary>
	public void rollDice ()
	{
		if (!gameActive || gamePaused || diceRoll != 0 || computerPlayer[curPlayer] || (playMode == "Online" && curPlayer != myID)) return;
		roll();
		// Tutorial step 11 explains the roll; its message leads on to step 12 by itself.
		if (Tutorial.tutor == 11) GetComponent<guiController>().tutorial.SendMessage("doTutorial");
	}

	void roll ()
	{
		diceRoll = Random.Range(1, 7);
		string movable = string.Empty;
		for (int n = curPlayer * 4; n < curPlayer * 4 + 4; n++)
			if (canMove(n, diceRoll)) movable += " " + allCharacters[n].name;
		Debug.Log("DICE: player " + curPlayer + " rolled " + diceRoll + (movable == string.Empty ? ", no pawn can move" : ", can move:" + movable));
		// Online the others see the roll, 0 when no pawn can move (LudoOnlineMessages).
		if (playMode == "Online") ServerRoom.RoomMessage(OnlinePlay.myRoomId, "diceroll", (movable == string.Empty ? 0 : diceRoll) + string.Empty);
		if (movable == string.Empty) StartCoroutine(passTurn());
	}

	/// <summary>
	/// doMovePlayer's rule: the roll must fit what is left of the path; from home only a 6. No pawn
	/// moves onto a field its own colour holds but the goal, which holds several.
	/// </summary>
	public bool canMove (int pawnIndex, int roll)
	{
		characterController c = pawn(pawnIndex);
		if (c.currentIndex == -1 ? roll != 6 : roll > c.playerPath.Length - c.currentIndex - 1) return false;
		FieldStatus target = targetField(c, roll);
		return (target.fieldType == fieldTypeEnum.Goal || target.fieldColor != c.playerColor);
	}

	FieldStatus targetField (characterController c, int roll)
	{
		return c.playerPath[c.currentIndex == -1 ? 0 : c.currentIndex + roll].GetComponent<FieldStatus>();
	}

	/// <summary>
	/// Sent by PawnControl when a pawn is tapped: it moves if it is the rolled seat's and can.
	/// </summary>
	public void pawnTapped (GameObject tapped)
	{
		int n = System.Array.IndexOf(allCharacters, tapped);
		if (gameActive && !gamePaused && diceRoll != 0 && !moving && !computerPlayer[curPlayer] && n / 4 == curPlayer && canMove(n, diceRoll))
			movePawn(n);
	}

	void movePawn (int n)
	{
		moving = true;
		allCharacters[n].SendMessage("doMovePlayer", diceRoll);
	}

	/// <summary>
	/// Picks a capture first, then leaving home, then the pawn furthest on.
	/// </summary>
	IEnumerator computerTurn ()
	{
		yield return new WaitForSeconds(1f);
		while (gamePaused) yield return null;
		roll();
		int best = -1, bestScore = -1;
		for (int n = curPlayer * 4; n < curPlayer * 4 + 4; n++)
			{
			if (!canMove(n, diceRoll)) continue;
			characterController c = pawn(n);
			FieldStatus target = targetField(c, diceRoll);
			int score = (target.objectOnField != null && target.fieldColor != c.playerColor) ? 100 : (c.currentIndex == -1 ? 60 : c.currentIndex);
			if (score > bestScore) { best = n; bestScore = score; }
			}
		if (best == -1) yield break;
		yield return new WaitForSeconds(1f);
		while (gamePaused) yield return null;
		movePawn(best);
	}

	IEnumerator passTurn ()
	{
		yield return new WaitForSeconds(1f);
		endTurn();
	}

	/// <summary>
	/// Sent by the moved pawn's characterController when it arrives.
	/// </summary>
	public void playerTurnOver ()
	{
		if (!gameActive) return;
		moving = false;
		int placed = 0, left = 0, last = 0;
		for (int seat = 0; seat < 4; seat++)
			{
			charsInGoal[seat] = 0;
			for (int n = seat * 4; n < seat * 4 + 4; n++)
				if (pawn(n).currentIndex == pawn(n).playerPath.Length - 1) charsInGoal[seat]++;
			if (winPosition[seat] > 0) placed++;
			}
		if (charsInGoal[curPlayer] == 4 && winPosition[curPlayer] == 0) winPosition[curPlayer] = ++placed;
		for (int seat = 0; seat < 4; seat++)
			if (playerCharacterName[seat] != string.Empty && winPosition[seat] == 0) { left++; last = seat; }
		if (left > 1)
			{
			endTurn();
			return;
			}
		if (left == 1) winPosition[last] = placed + 1;
		gameActive = false;
		GetComponent<guiController>().showResults();
	}

	/// <summary>
	/// While paused the turn ends only when the game continues (turnOverOnExitPause).
	/// </summary>
	void endTurn ()
	{
		if (gamePaused)
			{
			turnOverOnExitPause = true;
			return;
			}
		curPlayer = nextSeat();
		// Tutorial step 13 closes the tutorial after the first turn.
		if (Tutorial.tutor == 13) GetComponent<guiController>().tutorial.SendMessage("doTutorial");
		beginTurn();
	}

	/// <summary>
	/// The next seat in use that has not finished.
	/// </summary>
	int nextSeat ()
	{
		for (int i = 1; i <= 4; i++)
			{
			int seat = (curPlayer + i) % 4;
			if (playerCharacterName[seat] != string.Empty && winPosition[seat] == 0) return seat;
			}
		return curPlayer;
	}

	public void continueGameFromPause ()
	{
		gamePaused = false;
		if (turnOverOnExitPause && gameActive)
			{
			turnOverOnExitPause = false;
			endTurn();
			}
	}

	public void exitGame ()
	{
		gameActive = false;
		StopAllCoroutines();
		for (int n = 0; n < allCharacters.Length; n++)
			{
			pawn(n).StopAllCoroutines();
			if (pawn(n).playerPath != null) pawn(n).reset(true);
			}
	}

	/// <summary>
	/// Keeps the seats, the places, the turn and each pawn's path index (a moving pawn's target)
	/// for startLudoGame; a turn that is over is kept as the next seat's.
	/// </summary>
	public void saveLocalGame ()
	{
		for (int seat = 0; seat < 4; seat++)
			{
			PlayerPrefs.SetString("SG_Character" + seat, playerCharacterName[seat]);
			PlayerPrefs.SetInt("SG_Computer" + seat, computerPlayer[seat] ? 1 : 0);
			PlayerPrefs.SetString("SG_Name" + seat, GetComponent<guiController>().playerNames[seat]);
			PlayerPrefs.SetInt("SG_Win" + seat, winPosition[seat]);
			}
		for (int n = 0; n < 16; n++)
			{
			bool walking = (pawn(n).playerState == playerStateEnum.Move || pawn(n).playerState == playerStateEnum.Jump);
			PlayerPrefs.SetInt("SG_Pos" + n, walking ? pawn(n).targetIndex : pawn(n).currentIndex);
			}
		PlayerPrefs.SetInt("SG_Player", (moving || turnOverOnExitPause) ? nextSeat() : curPlayer);
		PlayerPrefs.SetInt("SG_Present", 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Hands the camera to OrbitCam, which cameraSettingsAction has set for orbitCamMode: seen
	/// from the side of the seat whose turn it is (seat 0 at -90 degrees, as the Top view),
	/// Corner half a quarter further round.
	/// </summary>
	public void setCamPos ()
	{
		orbitCam.Rotation = curPlayer * 90 - 90 + (orbitCamMode == "Corner" ? 45 : 0);
		orbitCam.enabled = true;
	}

	/// <summary>
	/// The path index of each pawn in play (-1 at home), for the log.
	/// </summary>
	string pawnPositions ()
	{
		string text = string.Empty;
		for (int n = 0; n < 16; n++)
			if (playerCharacterName[n / 4] != string.Empty) text += " " + allCharacters[n].name + "=" + pawn(n).currentIndex;
		return text;
	}

	characterController pawn (int n)
	{
		return allCharacters[n].GetComponent<characterController>();
	}
}
