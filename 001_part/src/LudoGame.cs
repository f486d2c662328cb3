using UnityEngine;

/// <summary>
/// The game's state on the object named "LudoGame", beside guiController and OnlinePlay: the
/// seats (character, computer or not, a tried character paid), the turn, pause, the places and
/// the camera. startLudoGame, rollDice, playerTurnOver and saveLocalGame
/// hold no play yet: the turn, the moves and the saved game are still to come.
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

	void Start ()
	{
		if (PlayerPrefs.HasKey("orbitCamMode")) orbitCamMode = PlayerPrefs.GetString("orbitCamMode");
		camFreeMoveEnable = (PlayerPrefs.GetInt("camFreeMoveEnable") == 1);
	}

	public void startLudoGame ()
	{
	}

	/// <summary>
	/// Sent by DiceControl when the player taps the dice.
	/// </summary>
	public void rollDice ()
	{
	}

	public void playerTurnOver ()
	{
	}

	public void continueGameFromPause ()
	{
		gamePaused = false;
	}

	public void exitGame ()
	{
		gameActive = false;
	}

	public void saveLocalGame ()
	{
	}

	/// <summary>
	/// Hands the camera to OrbitCam, which cameraSettingsAction has set for orbitCamMode.
	/// </summary>
	public void setCamPos ()
	{
		orbitCam.enabled = true;
	}
}
