/*
 * Connects the game to an online server: it logs in with a stored username, keeps a friend list in
 * three parallel arrays, and matches players into rooms. Random play lists rooms and joins the
 * first unlocked one holding a single player, or creates its own. Invite play creates a room,
 * joins it, then messages the friend the room id. Each successful join or player arrival checks
 * the head count and, when it equals requiredPlayers, locks the room and hands the players to
 * LudoOnlineMessages. Server callbacks registered in Start drive most changes to the static
 * identity fields, while Update runs timers for the random-game wait, disconnect decay and login
 * retry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using SimpleJSON;
using SIS;
using UnityEngine;

[Serializable]
public class OnlinePlay : MonoBehaviour
{
	/// <summary>
	/// Static, so it is shared by every instance; Start fills it from saved player data, and a
	/// successful login of a new account sets it.
	/// </summary>
	[NonSerialized]
	public static string username = string.Empty;

	[NonSerialized]
	public static uint myPlayerId;

	[NonSerialized]
	public static int myColorId = -1;

	[NonSerialized]
	public static uint myRoomId;

	[NonSerialized]
	public static bool IAmRoomCreator;

	/// <summary>
	/// Name of a method on this GameObject that is called through SendMessage after login succeeds
	/// or fails; empty means nothing is called.
	/// </summary>
	[NonSerialized]
	public static string afterLoginFunction = string.Empty;

	/// <summary>
	/// Holds the last login error text; nothing in this class clears it.
	/// </summary>
	[NonSerialized]
	public static string loginError = string.Empty;

	/// <summary>
	/// Name sent with the login in flight, kept so the success callback can adopt it as username
	/// for a new account.
	/// </summary>
	private string tmpuname;

	/// <summary>
	/// friendsIds, friendsNames and friendsOnlineStatus share one index per friend; filled slots
	/// run from index 0 up to numFriends, and empty slots hold id -1.
	/// </summary>
	public int[] friendsIds;

	public string[] friendsNames;

	public bool[] friendsOnlineStatus;

	public int numFriends;

	/// <summary>
	/// Friend count saved under the PlayerPrefs key "of", read in Awake to size the friend arrays.
	/// </summary>
	private int initialOnlineFriends;

	/// <summary>
	/// When set, the next waitAndRetry clears it and makes no further join attempt.
	/// </summary>
	public bool cancelOnlinePlay;

	/// <summary>
	/// isRoomFull starts the game only when the room's player count equals this value exactly.
	/// </summary>
	public int requiredPlayers = 2;

	/// <summary>
	/// Friend id that is waiting for a game invite; zero means no invite is pending.
	/// </summary>
	public int sendGameInviteTo;

	public int receivedInviteToRoomId;

	/// <summary>
	/// Room id of the join in flight; joinRoomResult copies it into myRoomId on success.
	/// </summary>
	public int tryJoinRoom;

	/// <summary>
	/// Attempts left for an invite join. Starting from 2, the first failure decrements it to 1 and
	/// retries, and the second decrements it to 0 and reports the failure, so one retry is made.
	/// </summary>
	private int joinRoomRetry;

	/// <summary>
	/// Either "Invite" or "Random"; it chooses what waitAndRetry does after a failed join.
	/// </summary>
	private string joinRoomType = string.Empty;

	private int numberOfJoinRoomRetries = 2;

	public GameObject netGo;

	private bool waitingForRandomGame;

	/// <summary>
	/// realtimeSinceStartup deadline, set 12 seconds after a random-play room is created.
	/// </summary>
	private float waitingForRandomGameTimer;

	public bool disableOnline;

	/// <summary>
	/// Counts disconnects. Reaching 3 opens the disconnect dialog instead of retrying, and Update
	/// forgives one disconnect per 180 seconds of active connection.
	/// </summary>
	private float disconnectedCount;

	private float connectionActiveTimer;

	private bool connectionActive;

	private bool retryLogin;

	private float retryLoginTimer;

	private float enterPauseTime;

	/// <summary>
	/// True while the app is paused, so serverDisconnect ignores disconnects caused by the pause.
	/// </summary>
	private bool willReset;

	private bool iLeftMyRoomAfterPause;

	/// <summary>
	/// True for 2 seconds after a resume, so playerLeave ignores leave events while the resume
	/// check runs.
	/// </summary>
	private bool checkingAfterPause;

	private uint receivedInviteFromPlayerId;

	public virtual void Awake()
	{
		// Read in Awake so the stored count is ready before Start allocates the friend arrays.
		if (PlayerPrefs.HasKey("of"))
		{
			initialOnlineFriends = PlayerPrefs.GetInt("of");
		}
	}

	public virtual void Start()
	{
		// Handlers are registered before any login, so server events from the first session reach
		// this component.
		ServerLogin.SetDisconnectHandler(serverDisconnect);
		ServerPlayer.SetHandler_FriendOnlineStatus(friendOnlineStatus);
		ServerPlayer.SetHandler_PlayerMessage("GeneralMessage", playerMessage);
		ServerPlayer.SetHandler_PlayerMessage("PlayerInvite", playerInvite);
		ServerPlayer.SetHandler_PlayerMessage("GameInvite", gameInvite);
		ServerRoom.SetHandler_UpdateRoomData(updateRoomData);
		ServerRoom.SetHandler_UpdatePlayerData(updatePlayerData);
		ServerRoom.SetHandler_PlayerJoin(playerJoin);
		ServerRoom.SetHandler_PlayerLeave(playerLeave);
		ServerRoom.SetHandler_RoomMessage("GeneralMessage", roomMessage);
		// Capacity is set only here, at the stored friend count plus 20 slots.
		friendsIds = new int[initialOnlineFriends + 20];
		friendsNames = new string[initialOnlineFriends + 20];
		friendsOnlineStatus = new bool[initialOnlineFriends + 20];
		clearRoomVars();
		// Ids are preset to -1 so that lookups by id never match an empty slot's default of 0.
		for (int i = 0; i < friendsIds.Length; i++)
		{
			friendsIds[i] = -1;
		}
		waitingForRandomGame = false;
		// When saved data has no "uname", username stays empty, and the reconnect in Update and
		// the resume check both skip an empty username.
		if (DBManager.GetPlayerData("uname") != null)
		{
			if (!object.ReferenceEquals(DBManager.GetPlayerData("uname"), string.Empty))
			{
				username = (string)DBManager.GetPlayerData("uname");
			}
			return;
		}
		UnityEngine.Debug.Log("ONLINEPLAY: username fra SIS=NULL");
	}

	public virtual void Update()
	{
		// Once the 12-second random-play deadline has passed, the wait ends and the game is told
		// to show its exit button.
		if (waitingForRandomGame && !(waitingForRandomGameTimer >= Time.realtimeSinceStartup))
		{
			waitingForRandomGame = false;
			GameObject.Find("LudoGame").SendMessage("showExitRandomPlayButton");
		}
		if (connectionActive)
		{
			connectionActiveTimer += Time.deltaTime;
			// After more than 180 seconds of connection, one disconnect is forgiven and the timer
			// restarts; for example, 2 disconnects followed by 6 active minutes drop back to 0.
			if (!(connectionActiveTimer <= 60 * 3) && !(disconnectedCount <= 0))
			{
				disconnectedCount -= 1;
				connectionActiveTimer = 0;
			}
		}
		if (!retryLogin)
		{
			return;
		}
		retryLoginTimer += Time.deltaTime;
		// The reconnect waits 2 seconds and runs only if still logged out. afterLoginFunction is
		// cleared first so the reconnect does not repeat an earlier post-login call.
		if (!(retryLoginTimer <= 2))
		{
			retryLogin = false;
			if (username != string.Empty && !ServerLogin.IsLoggedIn())
			{
				afterLoginFunction = string.Empty;
				login();
				Hashtable mess = new Hashtable { { "Info", LocalizationManager.GetTermTranslation("SERVER_RECONNECT") }, { "Placement", "Bottom" } };
				GameObject.Find("Panel-QuickMessage").SendMessage("open", mess);
			}
		}
	}

	public virtual void OnApplicationQuit()
	{
		retryLogin = false;
	}

	public virtual void OnApplicationPause(bool pause)
	{
		// Pausing or resuming cancels any pending reconnect.
		retryLogin = false;
		willReset = true;
		if (pause)
		{
			enterPauseTime = Time.realtimeSinceStartup;
			if (gameObject.GetComponent<LudoGame>().playMode == "Online")
			{
				// Tells the other players in the room that this player paused.
				ServerRoom.RoomMessage(myRoomId, "infomessage", "playerPausedGame");
			}
		}
		else
		{
			float pauseTime = Time.realtimeSinceStartup - enterPauseTime;
			UnityEngine.Debug.Log("Paused for: " + pauseTime + " secs");
			if (gameObject.GetComponent<LudoGame>().playMode == "Online")
			{
				checkingAfterPause = true;
				if (username != string.Empty && ServerLogin.IsLoggedIn() && myRoomId != 0)
				{
					// On resume, a room holding only this player means the opponent left. The
					// player exits to the main menu, and after more than 56 seconds away a
					// too-late message is also shown; with two players left, the room is told the
					// pause is over.
					ServerRoom.GetPlayers(myRoomId, delegate(Hashtable players)
					{
						if (players.Count == 1)
						{
							leaveMyRoom();
							gameObject.GetComponent<guiController>().gotoMainMenu();
							gameObject.GetComponent<LudoGame>().exitGame();
							if (pauseTime > 56f)
							{
								Hashtable mess = new Hashtable { { "Info", LocalizationManager.GetTermTranslation("PAUSE_TOOLATE") } };
								GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", mess);
							}
						}
						else if (players.Count == 2)
						{
							ServerRoom.RoomMessage(myRoomId, "infomessage", "playerPauseFinish");
						}
					});
				}
			}
			willReset = false;
			// checkingAfterPause stays true for 2 seconds after the resume.
			StartCoroutine(waitAndExitCheck());
		}
	}

	public virtual IEnumerator waitAndExitCheck()
	{
		yield return new WaitForSeconds(2f);
		checkingAfterPause = false;
	}

	public virtual void OnApplicationFocus(bool focus)
	{
	}

	public virtual void OnEnable()
	{
	}

	public virtual void login()
	{
		loginUser(username);
	}

	public virtual void loginUser(string user)
	{
		if (!disableOnline)
		{
			tmpuname = user;
			Protocol.AccountSource source = Protocol.AccountSource.User;
			// On success the id is stored. A new account saves the name and asks GameServices to
			// saveData, an existing account with no local username is logged out, and otherwise
			// GameServices loads its data. Success and failure both call afterLoginFunction when
			// it is set.
			ServerLogin.Login("203.0.113.10", 30100, user, source, string.Empty, delegate(uint playerId, bool isNew)
			{
				myPlayerId = playerId;
				if (isNew)
				{
					UnityEngine.Debug.Log("ONLINEPLAY: Login success NEW: " + playerId);
				}
				else
				{
					UnityEngine.Debug.Log("ONLINEPLAY: Login success EXISTING: " + playerId);
				}
				if (isNew)
				{
					username = tmpuname;
					DBManager.SetPlayerData("uname", new JSONData(username));
					DBManager.Save();
					GameObject.Find("GameServices").SendMessage("saveData");
				}
				else if (username == string.Empty)
				{
					ServerLogin.Logout();
				}
				else
				{
					GameObject.Find("GameServices").SendMessage("loadData");
				}
				// Starts the active-connection timer that Update uses to forgive disconnects.
				connectionActive = true;
				if (afterLoginFunction != string.Empty)
				{
					gameObject.SendMessage(afterLoginFunction);
				}
			}, delegate(string error)
			{
				UnityEngine.Debug.Log("ONLINEPLAY: Login failed: " + error);
				loginError = error;
				if (afterLoginFunction != string.Empty)
				{
					gameObject.SendMessage(afterLoginFunction);
				}
			});
		}
		else
		{
			UnityEngine.Debug.Log("ONLINEPLAY: Online play is DISABLED!");
		}
	}

	public virtual void clearRoomVars()
	{
		// Leaves tryJoinRoom, joinRoomType and waitingForRandomGame untouched.
		IAmRoomCreator = false;
		sendGameInviteTo = 0;
		myRoomId = 0;
	}

	public virtual void initRandomPlay()
	{
		clearRoomVars();
		// Matchmaking continues in OnRoomListReceived when the room list arrives.
		ServerRoom.GetRoomList(OnRoomListReceived);
	}

	public virtual void cancelRandomPlay()
	{
		waitingForRandomGame = false;
		leaveMyRoom();
	}

	public virtual void invitePlayerToGame(int friendId)
	{
		clearRoomVars();
		sendGameInviteTo = friendId;
		if (myRoomId == 0)
		{
			// Invite flow: the room is created, roomCreated joins it, and joinRoomResult sends the
			// invite once the join succeeds.
			joinRoomType = "Invite";
			joinRoomRetry = numberOfJoinRoomRetries;
			ServerRoom.CreateRoom(username + " Game", roomCreated);
		}
		else
		{
			sendGameInvite();
		}
	}

	public virtual void sendGameInvite()
	{
		List<uint> list = new List<uint>();
		list.Add((uint)sendGameInviteTo);
		// The message body is the room id as decimal text, which gameInvite parses back with
		// int.Parse.
		ServerPlayer.PlayerMessage(list, "GameInvite", myRoomId + string.Empty);
		sendGameInviteTo = 0;
		gameObject.SendMessage("showMessage", LocalizationManager.GetTermTranslation("INVITESENT"));
	}

	public virtual void gameInviteRespondRequester(bool yesPressed)
	{
		// While the pending update type is "online", invites cannot be accepted and an update
		// notice is shown instead.
		if (GameObject.Find("Panel-UpdateAvailable").GetComponent<RequesterUpdateAvailable>().updateType != "online")
		{
			if (yesPressed)
			{
				// The inviter is added as a friend only if their id is not already in the list.
				bool alreadyFriend = false;
				for (int i = 0; i < friendsIds.Length; i++)
				{
					if (friendsIds[i] == (int)receivedInviteFromPlayerId)
					{
						alreadyFriend = true;
					}
				}
				if (!alreadyFriend)
				{
					ServerPlayer.AddFriend(receivedInviteFromPlayerId);
				}
				else
				{
					UnityEngine.Debug.Log("NOT ADDED FRIEND");
				}
				// A player who created a room leaves it before joining the inviter's room.
				if (IAmRoomCreator)
				{
					leaveMyRoom();
				}
				tryJoinRoom = receivedInviteToRoomId;
				joinRoomType = "Invite";
				joinRoomRetry = numberOfJoinRoomRetries;
				ServerRoom.JoinRoom((uint)receivedInviteToRoomId, joinRoomResult);
			}
		}
		else
		{
			Hashtable mess = new Hashtable { { "Info", LocalizationManager.GetTermTranslation("UPDATE_ONLINE") }, { "Height", 360 } };
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", mess);
		}
	}

	public virtual void roomCreated(uint roomId)
	{
		// Marks this player as creator before the join, so gameInviteRespondRequester knows to
		// leave this room if an invite is accepted.
		IAmRoomCreator = true;
		tryJoinRoom = (int)roomId;
		ServerRoom.JoinRoom(roomId, joinRoomResult);
	}

	public virtual void joinRoomResult(bool isSuccess, string failReason)
	{
		if (isSuccess)
		{
			// The id comes from tryJoinRoom because the join callback does not return a room id.
			myRoomId = (uint)tryJoinRoom;
			tryJoinRoom = 0;
			isRoomFull((int)myRoomId);
		}
		else
		{
			if (failReason != null)
			{
				UnityEngine.Debug.Log("ONLINEPLAY: Join room FAILED: " + failReason);
			}
			// A failed join is handled 2 seconds later by waitAndRetry.
			StartCoroutine(waitAndRetry(failReason));
		}
		// The invite carries myRoomId, so it waits for a join that succeeded.
		if (isSuccess && sendGameInviteTo != 0)
		{
			sendGameInvite();
		}
	}

	public virtual IEnumerator waitAndRetry(string failReason)
	{
		yield return new WaitForSeconds(2f);
		if (cancelOnlinePlay)
		{
			cancelOnlinePlay = false;
		}
		else if (joinRoomType == "Invite")
		{
			joinRoomRetry--;
			if (joinRoomRetry > 0)
			{
				ServerRoom.JoinRoom((uint)tryJoinRoom, joinRoomResult);
			}
			else
			{
				gameObject.SendMessage("showMessage", "Fail: " + failReason);
			}
		}
		else
		{
			// A failed random join restarts matchmaking from a fresh room list.
			initRandomPlay();
		}
	}

	public virtual void isRoomFull(int roomId)
	{
		ServerRoom.GetPlayers((uint)roomId, delegate(Hashtable players)
		{
			if (requiredPlayers == players.Count)
			{
				// Locks the room so OnRoomListReceived on other clients skips it.
				ServerRoom.LockRoom(myRoomId, true);
				waitingForRandomGame = false;
				GameObject.Find("LudoOnlineMessages").SendMessage("prepareOnlineGame", players);
			}
		});
	}

	public virtual void leaveMyRoom()
	{
		// With no room (id 0), nothing is sent to the server.
		if (myRoomId != 0)
		{
			UnityEngine.Debug.Log("LEAVEROOM: I am leaving my room");
			ServerRoom.LeaveRoom(myRoomId);
			clearRoomVars();
		}
	}

	public virtual void deleteFriend(int playerId)
	{
		// The last matching slot wins. Later entries shift down one place and the final slot is
		// cleared; for example, ids [5, 7, 9, -1] with 7 deleted become [5, 9, -1, -1].
		int friendIndex = -1;
		for (int i = 0; i < friendsIds.Length; i++)
		{
			if (friendsIds[i] == playerId)
			{
				friendIndex = i;
			}
		}
		if (friendIndex <= -1)
		{
			return;
		}
		numFriends--;
		PlayerPrefs.SetInt("of", numFriends);
		PlayerPrefs.Save();
		for (int i = friendIndex; i < friendsIds.Length; i++)
		{
			if (i < friendsIds.Length - 1)
			{
				friendsIds[i] = friendsIds[i + 1];
				friendsNames[i] = friendsNames[i + 1];
				friendsOnlineStatus[i] = friendsOnlineStatus[i + 1];
				continue;
			}
			friendsIds[i] = -1;
			friendsNames[i] = string.Empty;
			friendsOnlineStatus[i] = false;
		}
	}

	public virtual void getPlayerData()
	{
		ServerPlayer.GetData(delegate(Hashtable data)
		{
			UnityEngine.Debug.Log("EXAMPLE: GetData: " + data["test"]);
		});
	}

	public virtual void findPlayer(string userName)
	{
		Protocol.AccountSource source = Protocol.AccountSource.User;
		ServerPlayer.FindPlayer(userName, source, delegate(uint? playerId)
		{
			if (!playerId.HasValue)
			{
				UnityEngine.Debug.Log("ONLINEPLAY: Player does NOT exist!");
			}
			else
			{
				UnityEngine.Debug.Log("ONLINEPLAY: Player exist with id=" + playerId.Value);
			}
		});
	}

	public virtual void getOtherPlayerValue(uint playerId, string key)
	{
		ServerPlayer.GetPlayerValue(playerId, key, delegate(string value)
		{
			UnityEngine.Debug.Log("ONLINEPLAY: Player value=" + value);
		});
	}

	public virtual void getFriendList()
	{
		ServerPlayer.GetFriends(delegate(List<uint> friends)
		{
			UnityEngine.Debug.Log("EXAMPLE: GetFriends: " + friends.Count);
		});
	}

	public virtual void updateRoomData(uint roomId, Hashtable update)
	{
	}

	public virtual void updatePlayerData(uint roomId, uint playerId, Hashtable update)
	{
	}

	public virtual void playerJoin(uint roomId, uint playerId)
	{
		UnityEngine.Debug.Log("ONLINEPLAY: PlayerJoin roomId: " + roomId + ", playerId: " + playerId);
		isRoomFull((int)roomId);
	}

	public virtual void playerLeave(uint roomId, uint playerId)
	{
		UnityEngine.Debug.Log("ONLINEPLAY: Player left room [" + roomId + "], player(" + playerId + ")");
		// If this player is left alone in the room, they leave it and the game is told it is over,
		// naming the leaver from the friend list (empty when they are not a friend).
		if (roomId == myRoomId && !checkingAfterPause)
		{
			ServerRoom.GetPlayers(roomId, delegate(Hashtable players)
			{
				if (players.Count == 1)
				{
					leaveMyRoom();
					GameObject.Find("LudoGame").SendMessage("gameOverOnline", playerIdToUsername((int)playerId));
				}
			});
		}
	}

	public virtual void roomMessage(uint roomId, uint senderId, string messageData)
	{
	}

	public virtual void friendOnlineStatus(uint friendId, bool online)
	{
		bool knownFriend = false;
		// Every slot whose id matches gets the new status.
		for (int i = 0; i < friendsIds.Length; i++)
		{
			if (friendsIds[i] == (int)friendId)
			{
				friendsOnlineStatus[i] = online;
				knownFriend = true;
			}
		}
		Hashtable friendInfo = null;
		if (!knownFriend)
		{
			// An unknown friend's account is fetched and appended at index numFriends, and the
			// saved count grows. The lobby is updated only while guiController reports inLobby.
			ServerPlayer.GetAccount(friendId, delegate(Protocol.Account acc)
			{
				friendsIds[numFriends] = (int)friendId;
				friendsNames[numFriends] = acc.Id;
				friendsOnlineStatus[numFriends] = online;
				numFriends++;
				PlayerPrefs.SetInt("of", numFriends);
				PlayerPrefs.Save();
				if (gameObject.GetComponent<guiController>().inLobby)
				{
					friendInfo = new Hashtable { { "id", friendId }, { "name", acc.Id }, { "online", online } };
					GameObject.Find("LudoGame").SendMessage("updateOnlineFriend", friendInfo);
				}
			});
		}
		else
		{
			friendInfo = new Hashtable { { "id", friendId }, { "name", playerIdToUsername((int)friendId) }, { "online", online } };
			GameObject.Find("LudoGame").SendMessage("updateOnlineFriend", friendInfo);
		}
	}

	public virtual void playerMessage(uint senderId, string messageData)
	{
	}

	public virtual void playerInvite(uint playerId, string messageData)
	{
		ServerPlayer.GetAccount(playerId, delegate
		{
		});
	}

	public virtual void gameInvite(uint playerId, string messageData)
	{
		receivedInviteFromPlayerId = playerId;
		ServerPlayer.GetAccount(playerId, delegate(Protocol.Account acc)
		{
			// The message body is the room id sent by sendGameInvite. The inviter's id is kept for
			// adding them as a friend if the player accepts.
			receivedInviteToRoomId = int.Parse(messageData);
			string gameInviteMessage = removePrefixInUsername(acc.Id) + " " + LocalizationManager.GetTermTranslation("GAMEINVITEREQUESTER");
			Hashtable mess = new Hashtable { { "Info", gameInviteMessage }, { "Go", gameObject }, { "Func", "gameInviteRespondRequester" }, { "Height", 350 } };
			GameObject.Find("Panel-RequesterYesNo").SendMessage("open", mess);
		});
	}

	public virtual string removePrefixInUsername(string username)
	{
		// Drops the first three characters; for example, "abcPlayer" becomes "Player".
		username = username.Substring(3);
		return username;
	}

	public virtual string friendExistsInList(int playerId)
	{
		string result = string.Empty;
		// Scans only the first numFriends slots, where the last match wins; it returns an empty
		// string when no friend has the id.
		for (int i = 0; i < numFriends; i++)
		{
			if (playerId == friendsIds[i])
			{
				result = friendsNames[i];
			}
		}
		return result;
	}

	public virtual int usernameToId(string username)
	{
		// Returns -1 when no friend among the first numFriends slots has that name.
		int result = -1;
		for (int i = 0; i < numFriends; i++)
		{
			if (username == friendsNames[i])
			{
				result = friendsIds[i];
			}
		}
		return result;
	}

	public virtual string playerIdToUsername(int playerId)
	{
		string result = string.Empty;
		for (int i = 0; i < numFriends; i++)
		{
			if (playerId == friendsIds[i])
			{
				result = friendsNames[i];
			}
		}
		return result;
	}

	public virtual void serverDisconnect()
	{
		// The first and second disconnects schedule a reconnect 2 seconds later, and the third
		// opens a dialog that calls iAmDisconnected2. iAmDisconnected is sent in every case.
		if (!willReset)
		{
			disconnectedCount += 1;
			connectionActive = false;
			connectionActiveTimer = 0;
			if (!(disconnectedCount < 3))
			{
				Hashtable mess = new Hashtable { { "Info", LocalizationManager.GetTermTranslation("DISCONNECTED_SERVER") }, { "Go", gameObject }, { "Func", "iAmDisconnected2" } };
				GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", mess);
			}
			else
			{
				retryLogin = true;
				retryLoginTimer = 0;
			}
			gameObject.SendMessage("iAmDisconnected");
		}
	}

	public virtual void Main()
	{
	}

	internal void OnRoomListReceived(List<Protocol.RoomInfo> rooms)
	{
		UnityEngine.Debug.Log("ONLINEPLAY: There are " + rooms.Count + " rooms active");
		// Chooses the first unlocked room holding exactly one player. A room id of 0 cannot be
		// chosen, because 0 means no room was found.
		int roomToJoin = 0;
		int playersOnServer = 0;
		foreach (Protocol.RoomInfo room in rooms)
		{
			playersOnServer += room.PlayersCount;
			if (roomToJoin == 0 && room.PlayersCount == 1 && !room.Locked)
			{
				roomToJoin = (int)room.RoomId;
			}
		}
		UnityEngine.Debug.Log("ONLINEPLAY: It's " + playersOnServer + " players on the server");
		if (roomToJoin == 0)
		{
			joinRoomType = "Random";
			// With no open room, this player creates one and waits up to 12 seconds for an
			// opponent before Update offers the exit button.
			ServerRoom.CreateRoom(username + " Game", roomCreated);
			waitingForRandomGame = true;
			waitingForRandomGameTimer = Time.realtimeSinceStartup + 12f;
		}
		else
		{
			tryJoinRoom = roomToJoin;
			joinRoomType = "Random";
			ServerRoom.JoinRoom((uint)roomToJoin, joinRoomResult);
		}
	}
}
