using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Online play through the example's scene and commands, against the server in-process; the other
// player is a Peer (the Service classes over a second connection).
public class OnlinePlayTests : SceneTest
{
	/// <summary>
	/// Each test gets its own instance, so each test has its own server, stopped in Dispose.
	/// </summary>
	readonly GameServer Server = Online.StartServer();
	LudoGame Game { get { return ludo.GetComponent<LudoGame>(); } }
	OnlinePlay Play { get { return ludo.GetComponent<OnlinePlay>(); } }
	LudoOnlineMessages Seats { get { return Scene.Find("LudoOnlineMessages").GetComponent<LudoOnlineMessages>(); } }

	public OnlinePlayTests() : base(0.5f)
	{
		// Set before the scene starts so that its logins reach this server. The tests below switch
		// it to port 1 to make a login fail.
		Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1:" + Server.Port);
		LaunchToMenu();
	}

	public override void Dispose()
	{
		base.Dispose();
		Server.Stop();
	}

	static void Until(Func<bool> done, float seconds = 30)
	{
		// Fails the test if done is not true within the seconds given, 30 by default.
		Assert.True(Online.Wait(done, seconds));
	}

	// The online settings (the tutorial skipped first), a name typed.
	void Settings(string name)
	{
		if (Tutorial.tutor != 99)
			Do("LudoGame mmStartGame", "Tutorial skipTutorial", "LudoGame gotoMainMenu");
		Do("LudoGame mmOnlineGame", "type Panel-OnlineSettings/Offset/PlayerName " + name);
	}

	// Logged in from the settings, then OK to the lobby.
	uint Enter(string name)
	{
		Settings(name);
		Until(() => ServerLogin.IsLoggedIn());
		Do("LudoGame onlineSettingsOKButtonPressed");
		Assert.Contains("RANDOMPLAY", Shown("Panel-OnlineLobby"));
		return OnlinePlay.myPlayerId;
	}

	// Found by the lobby's username search and added.
	void AddFriend(string name)
	{
		// Counted first, so the wait below is for exactly one more friend.
		int friends = Play.numFriends;
		Do("type AddFriends/Search/Search-Username " + name, "LudoGame searchUsername");
		// The search shows names lower-cased, which is why AddFriend("BOBBY") still finds "bobby".
		Until(() => Shown("AddSearchFriend").Contains(name.ToLower()));
		Do("LudoGame addSearchedFriend");
		Until(() => Play.numFriends == friends + 1);
	}

	// The peer joins the room and gives its values as the game does.
	static void Join(Peer peer, uint room, int color, string character)
	{
		var join = peer.Room.JoinRoom(room);
		Until(() => join.Ready);
		Assert.True(join.IsSuccess);
		peer.Room.SetPlayerValue(room, "username", "L@_bobby");
		peer.Room.SetPlayerValue(room, "character", character);
		// Room values are strings, so the colour goes as its digits.
		peer.Room.SetPlayerValue(room, "color", color + "");
	}

	static uint CreateRoom(Peer peer)
	{
		var create = peer.Room.CreateRoom("bobby Game");
		Until(() => create.Ready);
		return create.RoomId;
	}

	[Fact]
	public void Login()
	{
		// "abc" is under four characters, so the name is refused before any login.
		Settings("abc");
		Assert.Contains("USERNAME_MIN_4CHARS", Shown("Panel-usernameError"));
		// The peer's login creates the account L@_bobby, so typing "bobby" next finds the name
		// taken.
		new Peer(Server, "L@_bobby").Close();
		Do("LudoGame usenameErrorMessageOKButton", "type Panel-OnlineSettings/Offset/PlayerName bobby");
		Until(() => Shown("Panel-usernameError").Contains("USEREXISTS"));
		// Nothing answers on port 1, so the login fails to connect.
		Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1:1");
		Do("type Panel-OnlineSettings/Offset/PlayerName alice");
		Until(() => Shown("Panel-usernameError").Contains("SERVER_CONNECTION_ERROR"));
		Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1:" + Server.Port);
		Do("LudoGame usenameErrorMessageOKButton", "type Panel-OnlineSettings/Offset/PlayerName Alice");
		Until(() => ServerLogin.IsLoggedIn());
		// The typed "Alice" is lower-cased and prefixed, giving "L@_alice".
		Assert.Equal("L@_alice", OnlinePlay.username);
		Do("LudoGame onlineSettingsCharacterButtonPressed", "ScrollView-CMS characterPressed Owl", "LudoGame onlineSettingsOKButtonPressed");
		Assert.Contains("RANDOMPLAY", Shown("Panel-OnlineLobby"));
		Assert.Equal("Owl", (string)SIS.DBManager.GetPlayerData("onlineCharacterName"));

		// A restart keeps the name: the settings show it and OK logs in to the same account. OK is
		// hidden while that login runs and back when it ends, failed or not.
		uint id = OnlinePlay.myPlayerId;
		LaunchToMenu();
		Do("LudoGame mmOnlineGame");
		Assert.Contains("Label-UserInfo: alice", Shown("Panel-OnlineSettings"));
		Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1:1");
		Do("LudoGame onlineSettingsOKButtonPressed");
		Until(() => Shown("Panel-OnlineSettings").Contains("OK-Button"));
		Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1:" + Server.Port);
		Do("LudoGame onlineSettingsOKButtonPressed");
		Until(() => ServerLogin.IsLoggedIn() && Shown().Contains("RANDOMPLAY"));
		Assert.Equal(id, OnlinePlay.myPlayerId);
		Do("LudoGame backFromLobby", "LudoGame mmOnlineGame");
		Assert.Contains("OK-Button", Shown("Panel-OnlineSettings"));
		Do("LudoGame onlineSettingsOKButtonPressed");

		// The server goes down and comes back: the game logs in again after 2 seconds.
		Server.Stop();
		// Same port, so GAME_SERVER_HOST still points at it.
		GameServer again = new GameServer(Server.Port);
		again.Start();
		try {
			Until(() => !ServerLogin.IsLoggedIn());
			float dropped = Time.time;
			Until(() => ServerLogin.IsLoggedIn());
			// The retry comes 2 seconds after the drop; the extra second allows for frame time.
			Assert.InRange(Time.time - dropped, 2f, 3f);
			Assert.Contains("SERVER_RECONNECT", Shown("Panel-QuickMessage"));
		} finally {
			again.Stop();
		}
	}

	[Fact]
	public void Friends()
	{
		uint alice = Enter("alice");
		// andy has two accounts, A@_ and L@_, so a search for "andy" gets two hits.
		Peer bob = new Peer(Server, "L@_bobby"), andy = new Peer(Server, "A@_andy"), andyOnLogin = new Peer(Server, "L@_andy");
		AddFriend("BOBBY");
		Assert.Contains("L@_bobby/OnlineStatus/Label-OnlineStatus: INVITE", Shown("friendsScrollView"));
		bob.Player.AddFriend(alice);
		// bob hears alice's status only once both have added each other.
		Until(() => bob.Heard.Contains("status " + alice + " True"));

		// Two hits: the player picks one; the second friend unlocks more characters.
		Do("type AddFriends/Search/Search-Username andy", "LudoGame searchUsername");
		Until(() => Shown("Panel-MultipleUsers").Contains("andy (id=" + andy.Id + ") Android"));
		Do("Panel-MultipleUsers selectedUsername User0");
		Until(() => Play.numFriends == 2 && Shown("Panel-RequesterInfoOK").Contains("UNLOCKED_MORE_OPTIONS"));
		// Reaching two friends raises CharLevel from 0 to 1.
		Assert.Equal(1, SIS.DBManager.GetPlayerData("CharLevel").AsInt);
		Do("Panel-RequesterInfoOK okPressed", "LudoGame showRewardRequester");
		Assert.True(Scene.Find("RequesterRewards/CheckMark-0").activeSelf);
		andy.Close();
		andyOnLogin.Close();

		// Each hears the other drop.
		bob.Close();
		Until(() => Shown("friendsScrollView").Contains("Label-OnlineStatus: OFFLINE"));

		Do("friendsScrollView deleteFriend L@_bobby", "Panel-RequesterYesNo yesPressed");
		Assert.DoesNotContain("bobby", Shown("friendsScrollView"));
		Assert.Equal(1, Play.numFriends);
		// Starts at -1 so the wait cannot pass before the answer arrives.
		int count = -1;
		ServerPlayer.GetFriends(friends => count = friends.Count);
		Until(() => count == 1);
	}

	[Fact]
	public void RandomPlay()
	{
		uint alice = Enter("alice");
		Peer bob = new Peer(Server, "L@_bobby");
		AddFriend("bobby");
		Do("LudoGame onlinePlayRandom");
		Until(() => OnlinePlay.myRoomId != 0);
		Assert.True(OnlinePlay.IAmRoomCreator);
		Assert.Contains("FINDINGGAME", Shown());
		Assert.DoesNotContain("EXIT", Shown("Panel-FindingOnlineGame"));
		// EXIT stays hidden for the first 12 seconds of the search, so the wait is given 13.
		Until(() => Shown("Panel-FindingOnlineGame").Contains("EXIT"), 13);
		Assert.True(Time.time > 12);

		Join(bob, OnlinePlay.myRoomId, 2, "Leo");
		Until(() => bob.Heard.Any(h => h.StartsWith("room " + alice + " startgamewithplayerid")));
		// Seats follow colour. alice sits at 0; bob chose colour 2 and sits at 2.
		Assert.Equal(new[] { (int)alice, -1, (int)bob.Id, -1 }, Seats.onlineIds);
		Assert.Equal("Online", Game.playMode);
		Assert.Equal(0, Game.myID);
		Assert.DoesNotContain("FINDINGGAME", Shown());
	}

	[Fact]
	public void Invite()
	{
		uint alice = Enter("alice");
		Peer bob = new Peer(Server, "L@_bobby");
		bob.Player.AddFriend(alice);
		uint room = CreateRoom(bob);
		Join(bob, room, 0, "Leo");
		bob.Player.PlayerMessage(new List<uint> { alice }, "GameInvite", room + "");
		Until(() => Shown("Panel-RequesterYesNo").Contains("bobby GAMEINVITEREQUESTER"));
		Do("Panel-RequesterYesNo yesPressed");
		Until(() => OnlinePlay.myRoomId == room && Seats.onlineIds[0] != -1);
		Until(() => Play.numFriends == 1);

		// bob, the room's creator, says who starts; he chose red too and sits next to alice.
		bob.Room.RoomMessage(room, "startgamewithplayerid", alice + "");
		Until(() => Shown("Panel-QuickMessage").Contains("ONLINE_BEGINS"));
		Assert.Equal(0, Game.curPlayer);
		Assert.Equal(0, Game.myID);
		// bob chose colour 0 as alice did. He was not the first to take it, so he moves to the
		// next free seat, 1.
		Assert.Equal(new[] { (int)alice, (int)bob.Id, -1, -1 }, Seats.onlineIds);
		Assert.Equal("Leo", Game.playerCharacterName[1]);
		Assert.Contains("alice ONLINE_BEGINS", Shown("Panel-QuickMessage"));
	}

	[Fact]
	public void SaveOnline()
	{
		Enter("alice");
		// An L@_ account saves nothing online, so "nso" (not saved online) stays 1.
		Assert.Equal(1, PlayerPrefs.GetInt("nso"));

		// An account from a phone's sign-in saves the SIS data on each change...
		ServerLogin.Logout();
		OnlinePlay.username = "A@_anna";
		Do("LudoGame login");
		Until(() => ServerLogin.IsLoggedIn());
		uint anna = OnlinePlay.myPlayerId;
		Do("CoinHandler addCoins 70");
		Assert.Equal(0, PlayerPrefs.GetInt("nso"));
		Peer bob = new Peer(Server, "L@_bobby");
		var sis = bob.Player.GetPlayerValue(anna, "sis");
		Until(() => sis.Ready);
		Assert.Equal(PlayerPrefs.GetString("data"), sis.Value);

		// ...and loads it at its next login: here what anna's other phone saved meanwhile.
		Peer phone = new Peer(Server, "A@_anna");
		// The other phone raises the coins from 70 to 90 on the server.
		phone.Player.SetValue("sis", sis.Value.Replace("\"Coins\":\"70\"", "\"Coins\":\"90\""));
		LaunchToMenu();
		// The restart alone keeps the local 70; only the login loads the server's 90.
		Assert.Equal(70, SIS.DBManager.GetFunds("Coins"));
		Do("LudoGame login");
		Until(() => SIS.DBManager.GetFunds("Coins") == 90);

		// Coins won offline are newer than the server's data: the next login keeps and saves them.
		ServerLogin.Logout();
		Do("CoinHandler addCoins 5");
		// A change made while logged out marks the local data as not yet saved.
		Assert.Equal(1, PlayerPrefs.GetInt("nso"));
		Do("LudoGame login");
		Until(() => PlayerPrefs.GetInt("nso") == 0);
		sis = bob.Player.GetPlayerValue(anna, "sis");
		Until(() => sis.Ready);
		// 90 from the server plus the 5 won offline.
		Assert.Equal(95, SIS.DBManager.GetFunds("Coins"));
		Assert.Equal(PlayerPrefs.GetString("data"), sis.Value);
	}

	// alice (this scene) and bob (a peer, the room's creator) at a game: alice red, bob blue.
	Peer SitDown(out uint room)
	{
		Enter("alice");
		Peer bob = new Peer(Server, "L@_bobby");
		AddFriend("bobby");
		// A lambda cannot use an out parameter, so the wait below reads a local copy.
		uint created = room = CreateRoom(bob);
		Join(bob, room, 1, "Owl");
		Do("LudoGame onlinePlayRandom");
		Until(() => OnlinePlay.myRoomId == created && Seats.onlineIds[0] != -1);
		bob.Room.RoomMessage(room, "startgamewithplayerid", OnlinePlay.myPlayerId + "");
		Until(() => LudoGame.gameActive);
		return bob;
	}

	characterController Pawn(int n) { return Game.allCharacters[n].GetComponent<characterController>(); }

	// alice's turns: the dice, then her first pawn that can move; bob passes his.
	void PlayUntil(Peer bob, uint room, Func<bool> done)
	{
		// Makes sure bob passes once per turn. It is reset when alice's turn comes round.
		bool passed = false;
		Until(() => {
			if (Game.curPlayer == 0)
				passed = false;
			else if (LudoGame.gameActive && !passed) {
				bob.Room.RoomMessage(room, "diceroll", "0");
				passed = true;
			}
			if (LudoGame.gameActive && Game.curPlayer == 0 && Game.diceRoll == 0)
				Program.Run("DiceControl OnMouseDown");
			else if (LudoGame.gameActive && Game.curPlayer == 0)
				for (int n = 0; n < 4; n++)
					if (Game.canMove(n, Game.diceRoll))
						Program.Run(Game.allCharacters[n].name + " OnMouseDown");
			// A whole game can take many turns, so the wait is 600 seconds.
			return done();
		}, 600);
	}

	[Fact]
	public void OnlineGame()
	{
		uint room;
		Peer bob = SitDown(out room);
		uint alice = OnlinePlay.myPlayerId;
		Assert.Equal(new[] { "Leo", "Owl", "", "" }, Game.playerCharacterName);
		Assert.Equal(0, Game.curPlayer);

		// bob sees alice's roll and her move; his roll and move are replayed on his pawn.
		PlayUntil(bob, room, () => bob.Heard.Any(h => h.StartsWith("room " + alice + " moveplayerpawn")));
		Until(() => Game.curPlayer == 1);
		bob.Room.RoomMessage(room, "diceroll", "6");
		bob.Room.RoomMessage(room, "moveplayerpawn", "2|0");
		Until(() => Pawn(6).currentIndex == 0 && Game.curPlayer == 0);
		Assert.Contains("OnlineDiceInfo/Dice/Label-DiceNum: 6", Shown("OnlineGameInfo"));

		bob.Room.RoomMessage(room, "chat", "hi");
		Until(() => Shown("Panel-Chat").Contains("bobby: hi"));
		Do("LudoGame showInputChatMessage", "type Panel-ChatInput/Anchor-Top/Offset/Label-Input hello", "LudoGame respondInputChatMessage Button-Send");
		// A pause and its end are each sent to the room as an infomessage.
		EngineHost.Pause(true);
		EngineHost.Pause(false);
		Until(() => bob.Heard.Contains("room " + alice + " chat hello") && bob.Heard.Contains("room " + alice + " infomessage playerPausedGame")
			&& bob.Heard.Contains("room " + alice + " infomessage playerPauseFinish"));

		// alice's last pawn to the goal ends the game; bob asks for a rematch and alice says yes.
		for (int n = 0; n < 4; n++)
			Pawn(n).setCharacterPosition(Pawn(n).playerPath.Length - (n == 0 ? 2 : 1));
		PlayUntil(bob, room, () => !LudoGame.gameActive);
		Until(() => Shown("Panel-Results").Contains("alice"));
		Assert.Equal(new[] { 1, 2, 0, 0 }, Game.winPosition);
		bob.Room.RoomMessage(room, "rematchrequest", "");
		Until(() => Scene.Find("GameRematchRequester").transform.localPosition.y == 0);
		Do("LudoGame rematchRequesterButtonPressed Yes");
		// The trailing space is the empty data of startRematch.
		Until(() => bob.Heard.Contains("room " + alice + " startRematch "));
		bob.Room.RoomMessage(room, "startgamewithplayerid", bob.Id + "");
		// currentIndex -1 shows that the rematch put alice's pawns back to the start.
		Until(() => LudoGame.gameActive && Game.curPlayer == 1 && Pawn(0).currentIndex == -1);

		// bob leaves: alice has the game.
		bob.Room.LeaveRoom(room);
		Until(() => !LudoGame.gameActive && Shown("Panel-QuickMessage").Contains("bobby ONLINE_PLAYERLEFT"));
		Assert.True(Game.playerDisconnected);
		// bob left, so alice is first.
		Assert.Equal(1, Game.winPosition[0]);
	}

	static Hashtable Values(string name, int color)
	{
		return new Hashtable { { "username", name }, { "character", "Leo" }, { "color", color + "" } };
	}

	[Fact]
	public void Seats_by_id_each_on_his_colour_or_the_next_free_one()
	{
		OnlinePlay.IAmRoomCreator = false;
		OnlinePlay.myPlayerId = 5;
		Seats.checkCharNames = true;
		// Player 9 has no values yet, so seating cannot finish and the names are not checked yet.
		Seats.seatPlayers(new Hashtable { { 5, Values("L@_e", 2) }, { 9, new Hashtable() } });
		Assert.True(Seats.checkCharNames);
		// Players are seated in ascending id order. 3 takes colour 2. 5 also wants 2 and takes the
		// next free seat, 3. 9 wants 3 and wraps round to 0.
		Seats.seatPlayers(new Hashtable { { 5, Values("L@_e", 2) }, { 3, Values("L@_c", 2) }, { 9, Values("L@_i", 3) } });
		Assert.False(Seats.checkCharNames);
		Assert.Equal(new[] { 9, -1, 3, 5 }, Seats.onlineIds);
		Assert.Equal(new[] { "L@_i", "", "L@_c", "L@_e" }, Seats.onlineUsernames);
		Assert.Equal(3, Game.myID);
	}

	[Fact]
	public void Random_play_joins_the_first_unlocked_room_with_one_player()
	{
		Enter("alice");
		Peer bob = new Peer(Server, "L@_bobby"), carl = new Peer(Server, "L@_carl"), dora = new Peer(Server, "L@_dora");
		AddFriend("bobby");
		// One room is locked, one holds two players, and only "open" holds one unlocked player.
		uint locked = CreateRoom(bob), full = CreateRoom(carl), open = CreateRoom(dora);
		Join(bob, locked, 1, "Owl");
		bob.Room.LockRoom(locked, true);
		Join(carl, full, 1, "Owl");
		Join(bob, full, 2, "Owl");
		Join(dora, open, 1, "Owl");
		Do("LudoGame onlinePlayRandom");
		Until(() => OnlinePlay.myRoomId != 0);
		Assert.Equal(open, OnlinePlay.myRoomId);
		Assert.False(OnlinePlay.IAmRoomCreator);
	}

	[Fact]
	public void Game_invite_names_the_new_room_and_needs_the_friend_online()
	{
		uint alice = Enter("alice");
		Peer bob = new Peer(Server, "L@_bobby");
		AddFriend("bobby");
		Do("friendsScrollView sendInvite " + bob.Id);
		Until(() => bob.Heard.Any(h => h.StartsWith("message " + alice + " GameInvite")));
		Assert.True(OnlinePlay.IAmRoomCreator);
		Assert.Contains("message " + alice + " GameInvite " + OnlinePlay.myRoomId, bob.Heard);

		bob.Close();
		// Index 0 is bob, the only friend.
		Until(() => !Play.friendsOnlineStatus[0]);
		Do("friendsScrollView sendInvite " + bob.Id);
		Assert.Contains("bobby ISNOTONLINE", Shown("Panel-RequesterInfoOK"));
	}

	[Fact]
	public void The_third_disconnect_asks_instead_of_logging_in_again()
	{
		// The first two disconnects only log in again.
		Do("LudoGame serverDisconnect", "LudoGame serverDisconnect");
		Assert.DoesNotContain("DISCONNECTED_SERVER", Shown());
		Do("LudoGame serverDisconnect");
		Assert.Contains("DISCONNECTED_SERVER", Shown("Panel-RequesterInfoOK"));
	}

	[Fact]
	public void Only_A_and_I_accounts_save_online()
	{
		Enter("alice");
		foreach (string name in new[] { "L@_alice", "A@_alice", "I@_alice" }) {
			OnlinePlay.username = name;
			ServerPlayer.SetValue("sis", "");
			Do("GameServices saveData");
			string sis = null;
			ServerPlayer.GetValue("sis", value => sis = value);
			Until(() => sis != null);
			// Only L@_ accounts leave "nso" at 1 and the server value empty.
			Assert.Equal(name[0] == 'L' ? 1 : 0, PlayerPrefs.GetInt("nso"));
			Assert.Equal(name[0] == 'L' ? "" : PlayerPrefs.GetString("data"), sis);
		}
	}
}
