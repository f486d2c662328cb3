/*
 * Static front for the player service, for game code that works with callbacks. Queries return
 * their reply to a callback once the rpc's OnRespond coroutine, run on the dispatcher object, sees
 * it. Setters and friend changes only send. Pushed events reach the nested Events listener, which
 * ServerLogin.Dispatcher installs on each new dispatcher and which forwards them to the handlers
 * registered here. The handlers live in static fields, so they stay set across logouts and new
 * dispatchers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Protocol;

/// <summary>
/// The logged-in player's data, other players, friends and player messages. Each rpc runs
/// through RpcHelper on the dispatcher's object; a message reaches the handler set for its name.
/// </summary>
public static class ServerPlayer
{
	/// <summary>
	/// One handler slot: a later SetHandler_FriendOnlineStatus replaces it, and null turns the
	/// event off.
	/// </summary>
	static Action<uint, bool> friendOnlineStatus;
	/// <summary>
	/// Keyed by message name. Registering a name again replaces its handler, and a message with an
	/// unknown name is logged and dropped.
	/// </summary>
	static readonly Dictionary<string, Action<uint, string>> messageHandlers = new Dictionary<string, Action<uint, string>>();

	internal static readonly IServicePlayerListener Listener = new Events();

	class Events : IServicePlayerListener
	{
		public void FriendOnlineStatus(uint id, bool online)
		{
			// Checked on each event, because no handler may have been registered yet.
			if (friendOnlineStatus != null)
				friendOnlineStatus(id, online);
		}

		public void PlayerMessage(uint fromPlayer, string messageName, string messageData)
		{
			Action<uint, string> handler;
			if (messageHandlers.TryGetValue(messageName, out handler))
				handler(fromPlayer, messageData);
			else
				Debug.LogWarning("No handler for the player message " + messageName);
		}
	}

	/// <summary>
	/// Reading Dispatcher makes the dispatcher object when none exists. A call made before Login
	/// therefore still reaches Send, which drops it with a warning while unconnected.
	/// </summary>
	static IServicePlayer Service { get { return ServerLogin.Dispatcher.ServicePlayer; } }

	/// <summary>
	/// The coroutine lives on the dispatcher's object, so destroying that object also stops any rpc
	/// still waiting.
	/// </summary>
	static void Run(IEnumerator rpcHelper)
	{
		ServerLogin.Dispatcher.StartCoroutine(rpcHelper);
	}

	public static void SetHandler_FriendOnlineStatus(Action<uint, bool> handler)
	{
		friendOnlineStatus = handler;
	}

	public static void SetHandler_PlayerMessage(string messageName, Action<uint, string> handler)
	{
		// A null handler is stored as is and would be called for that name.
		messageHandlers[messageName] = handler;
	}

	public static void GetData(Action<Hashtable> onSuccess)
	{
		var rpc = Service.GetData();
		// The reply's data is copied into a new Hashtable, so the caller gets its own table.
		Run(rpc.OnRespond(() => onSuccess(new Hashtable(rpc.Data))));
	}

	public static void GetValue(string key, Action<string> onSuccess, Action<Exception> onFail = null)
	{
		var rpc = Service.GetValue(key);
		// The only player query that passes a failure callback; onFail defaults to null and goes
		// to OnRespond unchanged.
		Run(rpc.OnRespond(() => onSuccess(rpc.Value), onFail));
	}

	public static void SetValue(string key, string value)
	{
		// Sent without a reply, so nothing tells the caller whether the server stored it.
		Service.SetValue(key, value);
	}

	public static void FindPlayer(string name, AccountSource source, Action<uint?> onSuccess)
	{
		var rpc = Service.FindPlayer(new Account { Id = name, Source = source });
		Run(rpc.OnRespond(() => onSuccess(rpc.Id)));
	}

	public static void GetAccount(uint id, Action<Account> onSuccess)
	{
		var rpc = Service.GetAccount(id);
		Run(rpc.OnRespond(() => onSuccess(rpc.Account)));
	}

	public static void GetPlayerValue(uint id, string key, Action<string> onSuccess)
	{
		var rpc = Service.GetPlayerValue(id, key);
		Run(rpc.OnRespond(() => onSuccess(rpc.Value)));
	}

	public static void GetFriends(Action<List<uint>> onSuccess)
	{
		var rpc = Service.GetFriends();
		// The rpc's list is handed over as it is, not copied.
		Run(rpc.OnRespond(() => onSuccess(rpc.Friends)));
	}

	public static void AddFriend(uint id)
	{
		Service.AddFriend(id);
	}

	public static void DelFriend(uint id)
	{
		Service.DelFriend(id);
	}

	public static void PlayerMessage(List<uint> players, string messageName, string messageData = null)
	{
		// messageData defaults to null when a message carries only its name.
		Service.PlayerMessage(players, messageName, messageData);
	}
}
