/*
 * Static front for the room service, built the same way as ServerPlayer. Queries start an rpc, and
 * its OnRespond coroutine runs on the dispatcher object, so results arrive on the player loop.
 * Commands such as LeaveRoom, LockRoom and the setters only send. Pushed room events go through
 * the nested Events listener, which ServerLogin.Dispatcher installs on each new dispatcher. Each
 * event type has one static handler slot. Room messages use a handler registered per message name.
 * Data dictionaries are copied into Hashtables before a handler sees them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Protocol;

/// <summary>
/// Rooms: create, join, leave, lock, list, values, players and messages, and the room events.
/// Each rpc runs through RpcHelper on the dispatcher's object; a message reaches the handler set
/// for its name. Player ids come as boxed int keys in GetPlayers' Hashtable.
/// </summary>
public static class ServerRoom
{
	/// <summary>
	/// One handler per event type: setting it again replaces the earlier one, and while a slot is
	/// null its event is dropped.
	/// </summary>
	static Action<uint, Hashtable> updateRoomData;
	static Action<uint, uint, Hashtable> updatePlayerData;
	static Action<uint, uint> playerJoin;
	static Action<uint, uint> playerLeave;
	/// <summary>
	/// A room message whose name has no entry here is logged as a warning and dropped, not kept for
	/// later.
	/// </summary>
	static readonly Dictionary<string, Action<uint, uint, string>> messageHandlers = new Dictionary<string, Action<uint, uint, string>>();

	internal static readonly IServiceRoomListener Listener = new Events();

	class Events : IServiceRoomListener
	{
		public void UpdateRoomData(uint roomId, Dictionary<string, string> data)
		{
			// The dictionary is copied into a new Hashtable, so the handler may keep or change it
			// without touching the rpc's data.
			if (updateRoomData != null)
				updateRoomData(roomId, new Hashtable(data));
		}

		public void UpdatePlayerData(uint roomId, uint playerId, Dictionary<string, string> data)
		{
			if (updatePlayerData != null)
				updatePlayerData(roomId, playerId, new Hashtable(data));
		}

		public void PlayerJoin(uint roomId, uint playerId)
		{
			if (playerJoin != null)
				playerJoin(roomId, playerId);
		}

		public void PlayerLeave(uint roomId, uint playerId)
		{
			if (playerLeave != null)
				playerLeave(roomId, playerId);
		}

		public void RoomMessage(uint roomId, uint playerId, string messageName, string messageData)
		{
			// The room id and sender id are passed through unchanged along with the message data.
			Action<uint, uint, string> handler;
			if (messageHandlers.TryGetValue(messageName, out handler))
				handler(roomId, playerId, messageData);
			else
				Debug.LogWarning("No handler for the room message " + messageName);
		}
	}

	static IServiceRoom Service { get { return ServerLogin.Dispatcher.ServiceRoom; } }

	static void Run(IEnumerator rpcHelper)
	{
		ServerLogin.Dispatcher.StartCoroutine(rpcHelper);
	}

	/// <summary>
	/// Setters for the four event slots; passing null turns that event off.
	/// </summary>
	public static void SetHandler_UpdateRoomData(Action<uint, Hashtable> handler) { updateRoomData = handler; }
	public static void SetHandler_UpdatePlayerData(Action<uint, uint, Hashtable> handler) { updatePlayerData = handler; }
	public static void SetHandler_PlayerJoin(Action<uint, uint> handler) { playerJoin = handler; }
	public static void SetHandler_PlayerLeave(Action<uint, uint> handler) { playerLeave = handler; }

	public static void SetHandler_RoomMessage(string messageName, Action<uint, uint, string> handler)
	{
		// Registering a name again replaces its handler.
		messageHandlers[messageName] = handler;
	}

	public static void CreateRoom(string roomName, Action<uint> onSuccess)
	{
		var rpc = Service.CreateRoom(roomName);
		// onSuccess gets the new room's id once the reply arrives.
		Run(rpc.OnRespond(() => onSuccess(rpc.RoomId)));
	}

	/// <summary>
	/// A refusal, or a failure such as a room that no longer exists, answers false and the reason.
	/// </summary>
	public static void JoinRoom(uint roomId, Action<bool, string> onResult)
	{
		// Callers get the same callback shape for a refusal and a failed rpc.
		var rpc = Service.JoinRoom(roomId);
		// When the server answers, the result comes from the rpc's own success flag and reason.
		// When the rpc fails, onResult gets false and the exception's message.
		Run(rpc.OnRespond(() => onResult(rpc.IsSuccess, rpc.FailReason), e => onResult(false, e.Message)));
	}

	public static void LeaveRoom(uint roomId)
	{
		Service.LeaveRoom(roomId);
	}

	public static void LockRoom(uint roomId, bool isLock)
	{
		// isLock is sent as given: true locks the room and false unlocks it, with no reply.
		Service.LockRoom(roomId, isLock);
	}

	public static void GetRoomList(Action<List<RoomInfo>> onSuccess)
	{
		var rpc = Service.GetRoomList();
		// The rpc's list is handed over as it is, not copied.
		Run(rpc.OnRespond(() => onSuccess(rpc.Rooms)));
	}

	public static void GetData(uint roomId, Action<Hashtable> onSuccess)
	{
		var rpc = Service.GetData(roomId);
		// Copied into a new Hashtable for the caller.
		Run(rpc.OnRespond(() => onSuccess(new Hashtable(rpc.Data))));
	}

	public static void GetValue(uint roomId, string key, Action<string> onSuccess)
	{
		var rpc = Service.GetValue(roomId, key);
		Run(rpc.OnRespond(() => onSuccess(rpc.Value)));
	}

	public static void SetValue(uint roomId, string key, string value)
	{
		Service.SetValue(roomId, key, value);
	}

	public static void GetPlayers(uint roomId, Action<Hashtable> onSuccess)
	{
		var rpc = Service.GetPlayers(roomId);
		// The result is rebuilt as a Hashtable keyed by player id, each value a copy of that
		// player's data.
		Run(rpc.OnRespond(() => {
			Hashtable players = new Hashtable();
			// Keys are boxed ints, not uints. A caller must look up players with an int key: a
			// boxed uint 5 does not equal a boxed int 5, so it finds nothing. An id above
			// int.MaxValue turns negative in an unchecked cast, e.g. 4294967295 becomes -1.
			foreach (KeyValuePair<uint, Dictionary<string, string>> player in rpc.Players)
				players[(int)player.Key] = new Hashtable(player.Value);
			onSuccess(players);
		}));
	}

	public static void SetPlayerValue(uint roomId, string key, string value)
	{
		Service.SetPlayerValue(roomId, key, value);
	}

	public static void RoomMessage(uint roomId, string messageName, string messageData)
	{
		// messageData is sent as given; receiving clients dispatch it by messageName through their
		// SetHandler_RoomMessage handlers.
		Service.RoomMessage(roomId, messageName, messageData);
	}
}
