/*
 * Exercises the client's login, player, friend, room and clock services against the live test
 * server from OnlineTest, plus wire encoding and error replies. Each test registers handlers or
 * callbacks that append strings to one list, sends requests, waits with Online.Wait for the
 * expected count, then compares the whole list, so both the answers and their arrival order are
 * checked. A Peer plays a second player on its own connection and keeps what it receives in Heard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Igor;
using Protocol;
using UnityEngine;
using Xunit;

public class ProtocolTests : OnlineTest
{
	[Fact]
	public void Login_new_existing_failures_and_disconnect()
	{
		List<string> answers = new List<string>();
		int disconnects = 0;
		ServerLogin.SetDisconnectHandler(() => disconnects++);
		// Each login waits until at least one more answer arrives. Successes and failures share
		// the list, because the error callback is answers.Add itself.
		Action<string> login = name => {
			int before = answers.Count;
			ServerLogin.Login("game-server", Server.Port, name, AccountSource.User, string.Empty, (id, isNew) => answers.Add(id + (isNew ? " new" : " existing")), answers.Add);
			Assert.True(Online.Wait(() => answers.Count > before, 1200));
		};
		// The first login creates account 1 ("1 new"). An empty name is refused with "The name is
		// empty" and leaves the client logged out.
		login("L@_anna");
		login("");
		Assert.False(ServerLogin.IsLoggedIn());
		// The same name again finds the account made above, reported as "1 existing".
		login("L@_anna");
		Assert.True(ServerLogin.IsLoggedIn());
		// Stopping the server fires the disconnect handler. The logged-out state is checked only
		// after the engine has run.
		Server.Stop();
		Assert.True(Online.Wait(() => disconnects > 0));
		EngineHost.Run(1);
		Assert.False(ServerLogin.IsLoggedIn());
		// With the server stopped, login fails with ConnectionRefused.
		login("L@_anna");
		string host = Environment.GetEnvironmentVariable("GAME_SERVER_HOST");
		// A host that cannot resolve gives NoInternet. The saved value is put back afterwards, and
		// a null value removes the variable again.
		Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "host.invalid");
		login("L@_anna");
		Environment.SetEnvironmentVariable("GAME_SERVER_HOST", host);
		Assert.Equal(new[] { "1 new", "The name is empty", "1 existing", "ConnectionRefused", "NoInternet" }, answers);
		// Failed logins add no disconnects, so the single one comes from stopping the server.
		Assert.Equal(1, disconnects);
	}

	[Fact]
	public void Player_data_other_players_and_accounts()
	{
		// The peer's read is awaited so that "level" is stored before this client asks for it by
		// the peer's id.
		Peer bob = new Peer(Server, "L@_bob");
		bob.Player.SetValue("level", "7");
		var stored = bob.Player.GetValue("level");
		Assert.True(Online.Wait(() => stored.Ready));
		Online.Login(Server, "L@_anna");
		List<string> got = new List<string>();
		ServerPlayer.SetValue("sis", "saved");
		ServerPlayer.GetValue("sis", got.Add);
		// A key never set reaches the callback as null, recorded here as "null".
		ServerPlayer.GetValue("unset", v => got.Add(v ?? "null"));
		ServerPlayer.GetData(data => got.Add((string)data["sis"]));
		ServerPlayer.GetPlayerValue(bob.Id, "level", got.Add);
		// The User source finds the peer's account 1. The GUEST source finds none and gives an
		// empty id, hence "found ".
		ServerPlayer.FindPlayer("L@_bob", AccountSource.User, id => got.Add("found " + id));
		ServerPlayer.FindPlayer("L@_bob", AccountSource.GUEST, id => got.Add("found " + id));
		ServerPlayer.GetAccount(bob.Id, account => got.Add(account.Id + " " + account.Source));
		// Seven callbacks are expected, and the assertion below requires them in the order the
		// requests were sent.
		Assert.True(Online.Wait(() => got.Count == 7));
		Assert.Equal(new[] { "saved", "null", "saved", "7", "found 1", "found ", "L@_bob User" }, got);
	}

	[Fact]
	public void Friends_status_and_player_messages()
	{
		List<string> heard = new List<string>();
		List<uint> friends = null;
		ServerPlayer.SetHandler_FriendOnlineStatus((id, online) => heard.Add(id + " " + online));
		ServerPlayer.SetHandler_PlayerMessage("GameInvite", (from, data) => heard.Add("invite " + from + " " + data));
		ServerPlayer.SetHandler_PlayerMessage("GeneralMessage", (from, data) => heard.Add("general " + from + " " + data));
		Peer bob = new Peer(Server, "L@_bob");
		uint me = Online.Login(Server, "L@_anna");
		// The peer is online, so adding it as a friend reports "1 True" at once. Closing and
		// reconnecting the peer reports False, then True.
		ServerPlayer.AddFriend(bob.Id);
		Assert.True(Online.Wait(() => heard.Count == 1));
		bob.Close();
		Assert.True(Online.Wait(() => heard.Count == 2));
		bob = new Peer(Server, "L@_bob");
		Assert.True(Online.Wait(() => heard.Count == 3));
		bob.Player.PlayerMessage(new List<uint> { me }, "GameInvite", "5");
		// No handler is registered for this name, so nothing is added. The null data of the next
		// message shows up as "general 1 " with nothing after the space.
		bob.Player.PlayerMessage(new List<uint> { me }, "NoSuchName", "x");
		bob.Player.PlayerMessage(new List<uint> { me }, "GeneralMessage", null);
		// The peer hears this as sent from id 2, this client's account.
		ServerPlayer.PlayerMessage(new List<uint> { bob.Id }, "GeneralMessage");
		Assert.True(Online.Wait(() => heard.Count == 5 && bob.Heard.Count == 1));
		// Logging in again reports the stored friend as online (the sixth entry), and the friend
		// list kept on the server is [1].
		ServerLogin.Logout();
		Online.Login(Server, "L@_anna");
		ServerPlayer.GetFriends(f => friends = f);
		Assert.True(Online.Wait(() => friends != null && heard.Count == 6));
		Assert.Equal(new uint[] { 1 }, friends);
		ServerPlayer.DelFriend(bob.Id);
		ServerPlayer.GetFriends(f => friends = f);
		Assert.True(Online.Wait(() => friends.Count == 0));
		Assert.Equal(new[] { "1 True", "1 False", "1 True", "invite 1 5", "general 1 ", "1 True" }, heard);
		Assert.Equal("message 2 GeneralMessage ", bob.Heard[0]);
	}

	[Fact]
	public void Rooms_as_ServerExample_with_a_second_player()
	{
		List<string> log = new List<string>();
		// These handlers fire for other players' actions. The client's own message, value and seat
		// changes below add nothing to log.
		ServerRoom.SetHandler_UpdateRoomData((room, update) => log.Add("data " + update["mode"]));
		ServerRoom.SetHandler_UpdatePlayerData((room, player, update) => log.Add("player data " + player + " " + update["seat"]));
		ServerRoom.SetHandler_PlayerJoin((room, player) => log.Add("join " + player));
		ServerRoom.SetHandler_PlayerLeave((room, player) => log.Add("leave " + player));
		ServerRoom.SetHandler_RoomMessage("chat", (room, player, data) => log.Add("chat " + player + " " + data));
		Peer bob = new Peer(Server, "L@_bob");
		uint me = Online.Login(Server, "L@_anna");
		uint roomId = 0;
		ServerRoom.CreateRoom("anna Game", id => roomId = id);
		Assert.True(Online.Wait(() => roomId != 0));
		// The five requests queue in order and fill log in that order.
		ServerRoom.JoinRoom(roomId, (isSuccess, failReason) => log.Add("joined " + isSuccess + " " + failReason));
		ServerRoom.LockRoom(roomId, true);
		ServerRoom.GetRoomList(rooms => log.Add("list " + rooms[0].Name + " " + rooms[0].PlayersCount + " " + rooms[0].Locked));
		ServerRoom.SetValue(roomId, "mode", "classic");
		ServerRoom.GetValue(roomId, "mode", value => log.Add("value " + value));
		ServerRoom.GetData(roomId, data => log.Add("get data " + data["mode"]));
		ServerRoom.SetPlayerValue(roomId, "seat", "red");
		// Players are keyed by id, cast to int here. Each entry is a Hashtable of that player's
		// values.
		ServerRoom.GetPlayers(roomId, players => log.Add("players " + players.Count + " " + ((Hashtable)players[(int)me])["seat"]));
		Assert.True(Online.Wait(() => log.Count == 5));
		// While the room is locked, the peer's join fails with the message checked below.
		var join = bob.Room.JoinRoom(roomId);
		Assert.True(Online.Wait(() => join.Ready));
		Assert.Equal("False The room is locked", join.IsSuccess + " " + join.FailReason);
		ServerRoom.LockRoom(roomId, false);
		ServerRoom.GetRoomList(rooms => log.Add("unlocked " + !rooms[0].Locked));
		Assert.True(Online.Wait(() => log.Count == 6));
		// Once unlocked, the peer's join logs "join 1".
		join = bob.Room.JoinRoom(roomId);
		Assert.True(Online.Wait(() => join.Ready && log.Count == 7));
		// bob's name checked from another phone (a login, then a logout): bob stays in the room.
		new Peer(Server, "L@_bob").Close();
		// Only the peer hears this, as "room 2 chat hi". The peer's "other" message has no
		// handler, so only its "chat" message is logged.
		ServerRoom.RoomMessage(roomId, "chat", "hi");
		bob.Room.RoomMessage(roomId, "chat", "hello");
		bob.Room.RoomMessage(roomId, "other", "x");
		bob.Room.SetValue(roomId, "mode", "fast");
		bob.Room.SetPlayerValue(roomId, "seat", "blue");
		// Leaving and joining again logs "leave 1" then "join 1". Closing the peer later logs a
		// final "leave 1".
		bob.Room.LeaveRoom(roomId);
		bob.Room.JoinRoom(roomId);
		Assert.True(Online.Wait(() => log.Count == 12 && bob.Heard.Count == 1));
		bob.Close();
		Assert.True(Online.Wait(() => log.Count == 13));
		Assert.Equal(new[] { "joined True ", "list anna Game 1 True", "value classic", "get data classic", "players 1 red", "unlocked True",
			"join 1", "chat 1 hello", "data fast", "player data 1 blue", "leave 1", "join 1", "leave 1" }, log);
		Assert.Equal("room 2 chat hi", bob.Heard[0]);
	}

	[Fact]
	public void Clock_syncs_after_login()
	{
		// A round trip answered here: the server's stamp is its time halfway through it, so the
		// time read then is the stamp plus what has passed since that midpoint.
		NetworkDispatcher dispatcher = new GameObject("NetworkDispatcher").AddComponent<NetworkDispatcher>();
		ServerTime clock = dispatcher.gameObject.AddComponent<ServerTime>();
		// With one sync step, the single hand-built reply completes the sync.
		clock.SyncStepCount = 1;
		long sent = ClientMillis;
		clock.SetOrigin(0);
		EngineHost.Run(0.1f);
		((ServiceTime)dispatcher.ServiceTime)._Recv(Reader(Bytes(w => { w.Write((byte)1); w.Write((ushort)1); w.Write((byte)0); w.Write(5000L); })));
		Assert.True(Online.Wait(() => clock.Latency > 0));
		Assert.Equal(5000 + ClientMillis - (sent + (long)clock.Latency / 2), clock.TimeMillis);
		// Unity removes destroyed objects at the end of the frame, so the engine runs before the
		// real login creates its own clock.
		UnityEngine.Object.Destroy(dispatcher.gameObject);
		EngineHost.Run(0.1f);

		Online.Login(Server, "L@_anna");
		IServerTime time = Singleton<IServerTime>.Instance;
		Assert.True(Online.Wait(() => time.Latency > 0));
		// After a real login, the client clock must be within one second plus three latencies of
		// the server's own clock.
		Assert.InRange(time.TimeMillis - GameServer.NowMillis, -1000 - 3 * time.Latency, 1000 + 3 * time.Latency);
	}

	/// <summary>
	/// Converts Unity's real time since startup from seconds to milliseconds with ServerTime's own
	/// factor.
	/// </summary>
	static long ClientMillis { get { return (long)(Time.realtimeSinceStartup * ServerTime.Sec2Millis); } }

	/// <summary>
	/// ToArray returns everything written, whatever the stream position is.
	/// </summary>
	static byte[] Bytes(Action<BinaryWriter> write)
	{
		MemoryStream ms = new MemoryStream();
		write(new BinaryWriter(ms));
		return ms.ToArray();
	}

	static BinaryReader Reader(params byte[] bytes) { return new BinaryReader(new MemoryStream(bytes)); }

	[Fact]
	public void Encoding_RoomInfo_and_unknown_function()
	{
		RoomInfo room = new RoomInfo { RoomId = 3, Name = "anna Game", PlayersCount = 2, Locked = true };
		byte[] bytes = Bytes(room.Write);
		// The first encoded byte is compared with a fixed value. The hand-built bytes below differ
		// in that byte and read back with a null Name.
		Assert.Equal(0x0F, bytes[0]);
		RoomInfo back = Read.Readable<RoomInfo>(Reader(bytes));
		Assert.Equal("3 anna Game 2 True", back.RoomId + " " + back.Name + " " + back.PlayersCount + " " + back.Locked);
		RoomInfo noName = Read.Readable<RoomInfo>(Reader(0x0D, 3, 0, 0, 0, 1, 0));
		Assert.Null(noName.Name);

		// An unrecognised function code throws rather than being skipped.
		Assert.Throws<UnknownServiceFunctionException>(() => new ServiceRoom(2, null)._Recv(Reader(99)));
	}

	[Fact]
	public void Error_replies_for_a_room_that_does_not_exist()
	{
		Online.Login(Server, "L@_anna");
		// Room 42 was never created. The pending result's Check throws with the server's text, and
		// JoinRoom's callback gets failure plus the same text.
		var data = Singleton<INetworkDispatcher>.Instance.ServiceRoom.GetData(42);
		string joined = null;
		ServerRoom.JoinRoom(42, (isSuccess, failReason) => joined = isSuccess + " " + failReason);
		Assert.True(Online.Wait(() => data.Ready && joined != null));
		Assert.Equal("Room 42 does not exist", Assert.Throws<UnknownRemoteException>(() => data.Check()).Message);
		Assert.Equal("False Room 42 does not exist", joined);
	}
}
