using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Igor;
using Protocol;
using UnityEngine;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Shared helpers: a fresh scene with the game-server stand-in in-process, waiting on the player
// loop, logging in as the game does, and a second player over its own connection.
public static class Online
{
	internal static readonly List<Peer> Peers = new List<Peer>();

	// A fresh scene (frames of exactly 1/60 s) and a server on a free loopback port; the host that
	// Login is given is replaced by 127.0.0.1.
	public static GameServer StartServer()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1");
		EngineHost.RealTime = false;
		EngineHost.Reset();
		Peers.Clear();
		GameServer server = new GameServer(0);
		server.Start();
		return server;
	}

	// Runs frames until done (or the game-time timeout); replies come in wall time, so each frame
	// sleeps a millisecond.
	public static bool Wait(Func<bool> done, float seconds = 60)
	{
		return EngineHost.RunUntil(() => {
			foreach (Peer peer in Peers.ToArray())
				peer.Pump();
			if (done())
				return true;
			Thread.Sleep(1);
			return false;
		}, seconds);
	}

	// Logs in through ServerLogin as the game does and answers the player id.
	public static uint Login(GameServer server, string name)
	{
		uint id = 0;
		string error = null;
		ServerLogin.Login("game-server", server.Port, name, AccountSource.User, string.Empty, (playerId, isNew) => id = playerId, e => error = e);
		Assert.True(Wait(() => id != 0 || error != null), "no answer to the login");
		Assert.Null(error);
		return id;
	}
}

// A test class with its own server, stopped at the end.
public abstract class OnlineTest : IDisposable
{
	protected readonly GameServer Server = Online.StartServer();

	public void Dispose()
	{
		EngineHost.Reset();
		Server.Stop();
	}
}

// Another player, logged in over its own connection through the Service classes; Heard keeps what
// the server sent it.
public class Peer : ISender, IServicePlayerListener, IServiceRoomListener
{
	readonly TcpClient tcp;
	readonly Service[] services;
	public readonly ServicePlayer Player;
	public readonly ServiceRoom Room;
	public readonly List<string> Heard = new List<string>();
	public readonly uint Id;

	public Peer(GameServer server, string name)
	{
		tcp = new TcpClient("127.0.0.1", server.Port);
		ServiceLogin login = new ServiceLogin(0, this);
		Player = new ServicePlayer(1, this) { Listener = this };
		Room = new ServiceRoom(2, this) { Listener = this };
		services = new Service[] { login, Player, Room };
		Online.Peers.Add(this);
		var rpc = login.Login(new Account { Id = name, Source = AccountSource.User }, string.Empty);
		Online.Wait(() => rpc.Ready);
		rpc.Check();
		Id = rpc.Id;
	}

	public void Send(byte serviceId, byte[] data)
	{
		BinaryWriter w = new BinaryWriter(tcp.GetStream());
		w.Write(data.Length + 1);
		w.Write(serviceId);
		w.Write(data);
	}

	public void Pump()
	{
		while (tcp.Available > 0) {
			BinaryReader r = new BinaryReader(tcp.GetStream());
			byte[] frame = r.ReadBytes(r.ReadInt32());
			if (frame[0] < services.Length)
				services[frame[0]]._Recv(new BinaryReader(new MemoryStream(frame, 1, frame.Length - 1)));
		}
	}

	public void Close()
	{
		Online.Peers.Remove(this);
		tcp.Close();
	}

	public void FriendOnlineStatus(uint id, bool online) { Heard.Add("status " + id + " " + online); }
	public void PlayerMessage(uint fromPlayer, string messageName, string messageData) { Heard.Add("message " + fromPlayer + " " + messageName + " " + messageData); }
	public void UpdateRoomData(uint roomId, Dictionary<string, string> data) { }
	public void UpdatePlayerData(uint roomId, uint playerId, Dictionary<string, string> data) { }
	public void PlayerJoin(uint roomId, uint playerId) { }
	public void PlayerLeave(uint roomId, uint playerId) { }
	public void RoomMessage(uint roomId, uint playerId, string messageName, string messageData) { Heard.Add("room " + playerId + " " + messageName + " " + messageData); }
}
