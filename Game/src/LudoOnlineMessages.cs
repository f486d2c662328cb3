using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// The seats of an online game on the object named "LudoOnlineMessages": per seat the player's
/// online id (-1 for an empty seat), username and character; and the receivers of the room
/// messages that the players of a game send each other.
/// </summary>
[System.Serializable]
public class LudoOnlineMessages : MonoBehaviour {

	public int[]		onlineIds = new int[] { -1, -1, -1, -1 };
	public string[]		onlineUsernames = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
	public string[]		onlineCharacterName = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
	public bool			rematchRequestSent;
	/// <summary>
	/// True while prepareOnlineGame waits for every player of the room to give his values.
	/// </summary>
	public bool			checkCharNames;
	/// <summary>
	/// The starting player's id when startgamewithplayerid came before the seats were known.
	/// </summary>
	private int			startPlayerId = -1;

	void Start ()
	{
		ServerRoom.SetHandler_RoomMessage("startgamewithplayerid", startGameWithPlayerId);
		ServerRoom.SetHandler_RoomMessage("moveplayerpawn", movePlayerPawn);
		ServerRoom.SetHandler_RoomMessage("diceroll", diceRoll);
		ServerRoom.SetHandler_RoomMessage("chat", chat);
		ServerRoom.SetHandler_RoomMessage("infomessage", infoMessage);
		ServerRoom.SetHandler_RoomMessage("rematchrequest", rematchRequest);
		ServerRoom.SetHandler_RoomMessage("startRematch", startRematch);
	}

	/// <summary>
	/// Sent by OnlinePlay.isRoomFull with the room's players (player id to that player's values).
	/// This player gives the room his username, character and colour; the seats follow when every
	/// player's values are there.
	/// </summary>
	public void prepareOnlineGame (Hashtable players)
	{
		guiController gui = GameObject.Find("LudoGame").GetComponent<guiController>();
		ServerRoom.SetPlayerValue(OnlinePlay.myRoomId, "username", OnlinePlay.username);
		ServerRoom.SetPlayerValue(OnlinePlay.myRoomId, "character", gui.onlineCharacterName);
		ServerRoom.SetPlayerValue(OnlinePlay.myRoomId, "color", gui.onlineColorID + string.Empty);
		startPlayerId = -1;
		checkCharNames = true;
		StartCoroutine(waitForPlayerValues());
	}

	IEnumerator waitForPlayerValues ()
	{
		while (checkCharNames && OnlinePlay.myRoomId != 0)
		{
			ServerRoom.GetPlayers(OnlinePlay.myRoomId, seatPlayers);
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Seats the players in the order of their ids, each on the seat of his colour or, when that
	/// is taken, the next free one; the room's creator then starts the game.
	/// </summary>
	public void seatPlayers (Hashtable players)
	{
		List<int> ids = new List<int>();
		foreach (DictionaryEntry player in players)
		{
			if (((Hashtable)player.Value)["color"] == null) return;
			ids.Add((int)player.Key);
		}
		if (!checkCharNames) return;
		checkCharNames = false;
		ids.Sort();
		LudoGame ludoGame = GameObject.Find("LudoGame").GetComponent<LudoGame>();
		for (int i = 0; i < 4; i++)
		{
			onlineIds[i] = -1;
			onlineUsernames[i] = string.Empty;
			onlineCharacterName[i] = string.Empty;
			ludoGame.playerCharacterName[i] = string.Empty;
			ludoGame.computerPlayer[i] = false;
		}
		foreach (int id in ids)
		{
			Hashtable values = (Hashtable)players[id];
			int seat = int.Parse((string)values["color"]);
			while (onlineIds[seat] != -1) seat = (seat + 1) % 4;
			onlineIds[seat] = id;
			onlineUsernames[seat] = (string)values["username"];
			onlineCharacterName[seat] = (string)values["character"];
			ludoGame.playerCharacterName[seat] = onlineCharacterName[seat];
			if (id == (int)OnlinePlay.myPlayerId) ludoGame.myID = seat;
		}
		ludoGame.playMode = "Online";
		ludoGame.playerDisconnected = false;
		if (OnlinePlay.IAmRoomCreator) ludoGame.GetComponent<guiController>().initOnlineGame();
		else if (startPlayerId != -1) startGameWithPlayerId(OnlinePlay.myRoomId, 0, startPlayerId + string.Empty);
	}

	int seatOf (uint playerId)
	{
		return System.Array.IndexOf(onlineIds, (int)playerId);
	}

	void startGameWithPlayerId (uint roomId, uint senderId, string messageData)
	{
		startPlayerId = int.Parse(messageData);
		if (checkCharNames) return;
		GameObject.Find("LudoGame").GetComponent<guiController>().startOnlineGame(startPlayerId);
		startPlayerId = -1;
	}

	/// <summary>
	/// "pawnId|targetIndex" from characterController.doMovePlayer: the sender's pawn replays the move.
	/// </summary>
	void movePlayerPawn (uint roomId, uint senderId, string messageData)
	{
		string[] move = messageData.Split('|');
		GameObject pawn = GameObject.Find("LudoGame").GetComponent<LudoGame>().allCharacters[seatOf(senderId) * 4 + int.Parse(move[0])];
		pawn.GetComponent<characterController>().doMoveOnlinePlayer(int.Parse(move[1]));
	}

	/// <summary>
	/// The sender's roll, 0 when none of his pawns could move with it (his turn passes).
	/// </summary>
	void diceRoll (uint roomId, uint senderId, string messageData)
	{
		int seat = seatOf(senderId);
		Hashtable info = new Hashtable { { "num", int.Parse(messageData) }, { "colorId", seat }, { "username", onlineUsernames[seat] } };
		GameObject.Find("LudoGame").SendMessage("showNewDiceInfo", info);
		if (messageData == "0") GameObject.Find("LudoGame").GetComponent<LudoGame>().playerTurnOverOnline();
	}

	void chat (uint roomId, uint senderId, string messageData)
	{
		guiController gui = GameObject.Find("LudoGame").GetComponent<guiController>();
		gui.chatMessage.SetActive(true);
		GameObject.Find("Panel-Chat/Label").GetComponent<UILabel>().text = gui.stripUsernameCode(onlineUsernames[seatOf(senderId)]) + ": " + messageData;
	}

	/// <summary>
	/// A note to show: the sender paused or came back (playerPausedGame, playerPauseFinish), or a
	/// text such as a rematch denied.
	/// </summary>
	void infoMessage (uint roomId, uint senderId, string messageData)
	{
		guiController gui = GameObject.Find("LudoGame").GetComponent<guiController>();
		string text = messageData;
		if (messageData == "playerPausedGame" || messageData == "playerPauseFinish")
			text = gui.stripUsernameCode(onlineUsernames[seatOf(senderId)]) + ": " + LocalizationManager.GetTermTranslation(messageData.ToUpper());
		GameObject.Find("Panel-QuickMessage").SendMessage("open", new Hashtable { { "Info", text }, { "Placement", "Top" } });
	}

	void rematchRequest (uint roomId, uint senderId, string messageData)
	{
		Vector3 rematchPos = GameObject.Find("GameRematchRequester").transform.localPosition;
		rematchPos.y = 0;
		GameObject.Find("GameRematchRequester").transform.localPosition = rematchPos;
	}

	/// <summary>
	/// The other player said yes to this room creator's rematch request.
	/// </summary>
	void startRematch (uint roomId, uint senderId, string messageData)
	{
		if (OnlinePlay.IAmRoomCreator && !LudoGame.gameActive)
			GameObject.Find("LudoGame").GetComponent<guiController>().initOnlineGame();
	}
}
