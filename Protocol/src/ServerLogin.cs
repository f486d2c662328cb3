using System;
using UnityEngine;
using Protocol;

/// <summary>
/// Connection and login to the game server. Every callback runs on the player loop.
/// </summary>
public static class ServerLogin
{
	static Action disconnectHandler;

	/// <summary>
	/// The dispatcher object, made on first use.
	/// </summary>
	internal static NetworkDispatcher Dispatcher {
		get {
			NetworkDispatcher d = Singleton<INetworkDispatcher>.Instance as NetworkDispatcher;
			if (d == null) {
				d = new GameObject("NetworkDispatcher").AddComponent<NetworkDispatcher>();
				d.ServicePlayer.Listener = ServerPlayer.Listener;
				d.ServiceRoom.Listener = ServerRoom.Listener;
			}
			return d;
		}
	}

	public static void SetDisconnectHandler(Action handler)
	{
		disconnectHandler = handler;
	}

	internal static void Disconnected()
	{
		if (disconnectHandler != null)
			disconnectHandler();
	}

	public static bool IsLoggedIn()
	{
		NetworkDispatcher d = Singleton<INetworkDispatcher>.Instance as NetworkDispatcher;
		return d != null && d.LoggedIn;
	}

	/// <summary>
	/// Connects and logs in. The setting GAME_SERVER_HOST ("host" or "host:port"), when set,
	/// replaces host (and port). onFail gets "ConnectionRefused", "NoInternet" or the server's reason.
	/// </summary>
	public static void Login(string host, int port, string name, AccountSource source, string auth, Action<uint, bool> onSuccess, Action<string> onFail)
	{
		string setting = Environment.GetEnvironmentVariable("GAME_SERVER_HOST");
		if (!string.IsNullOrEmpty(setting)) {
			string[] hostPort = setting.Split(':');
			host = hostPort[0];
			if (hostPort.Length > 1)
				port = int.Parse(hostPort[1]);
		}
		NetworkDispatcher d = Dispatcher;
		d.StartCoroutine(d.Connect(host, port, error => {
			if (error != null) {
				onFail(error);
				return;
			}
			ServiceLogin.IRpc_Login rpc = d.ServiceLogin.Login(new Account { Id = name, Source = source }, auth);
			d.StartCoroutine(rpc.OnRespond(() => {
				d.LoggedIn = true;
				onSuccess(rpc.Id, rpc.IsNew);
			}, e => onFail(e.Message)));
		}));
	}

	public static void Logout()
	{
		Dispatcher.Close();
	}
}
