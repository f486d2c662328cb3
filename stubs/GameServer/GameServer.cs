// Stand-in for the game server: accounts, player values, friends, messages, rooms and time, in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Igor;

public class GameServer
{
	class Player
	{
		public uint Id;
		public string Name;
		public byte Source;
		public Dictionary<string, string> Values = new Dictionary<string, string>();
		public List<uint> Friends = new List<uint>();
	}

	class Room
	{
		public uint Id;
		public string Name;
		public bool Locked;
		public Dictionary<string, string> Values = new Dictionary<string, string>();
		public Dictionary<uint, Dictionary<string, string>> Players = new Dictionary<uint, Dictionary<string, string>>();
	}

	class Client
	{
		public TcpClient Tcp;
		public Stream Stream;
		public Player Player;
	}

	const byte LoginService = 0, PlayerService = 1, RoomService = 2, TimeService = 3;
	static readonly byte[] PlayerRpcs = { 0, 1, 3, 4, 5, 6 }, RoomRpcs = { 0, 2, 4, 5, 6, 8 };
	static readonly Action<BinaryWriter, Dictionary<string, string>> WriteData = Write.Dict(Write.String, Write.String);

	readonly object gate = new object();
	readonly List<Player> players = new List<Player>();
	readonly Dictionary<uint, Room> rooms = new Dictionary<uint, Room>();
	readonly List<Client> clients = new List<Client>();
	uint lastRoomId;
	TcpListener listener;

	public int Port { get; private set; }

	public static long NowMillis { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

	public GameServer(int port) { Port = port; }

	public void Start()
	{
		listener = new TcpListener(IPAddress.Loopback, Port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		new Thread(Accept) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Stop();
		lock (gate)
			foreach (Client c in clients.ToArray())
				c.Tcp.Close();
	}

	void Accept()
	{
		try {
			while (true) {
				TcpClient tcp = listener.AcceptTcpClient();
				Client c = new Client { Tcp = tcp, Stream = tcp.GetStream() };
				lock (gate)
					clients.Add(c);
				new Thread(() => Serve(c)) { IsBackground = true }.Start();
			}
		} catch (Exception) {
			// Stop ends the listener, and with it this loop.
		}
	}

	// A frame: Int32 length of what follows, the service id byte, then the service's bytes.
	void Serve(Client c)
	{
		try {
			BinaryReader r = new BinaryReader(c.Stream);
			while (true) {
				byte[] frame = r.ReadBytes(r.ReadInt32());
				lock (gate)
					Handle(c, new BinaryReader(new MemoryStream(frame)));
			}
		} catch (Exception e) {
			if (!(e is IOException || e is ObjectDisposedException))
				Console.WriteLine("Dropping a client: " + e);
		}
		lock (gate)
			Drop(c);
	}

	void Send(Client c, byte service, Action<BinaryWriter> body)
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		w.Write(0);
		w.Write(service);
		body(w);
		w.Seek(0, SeekOrigin.Begin);
		w.Write((int)ms.Length - 4);
		try {
			c.Stream.Write(ms.ToArray(), 0, (int)ms.Length);
		} catch (Exception e) when (e is IOException || e is ObjectDisposedException) {
		}
	}

	void Reply(Client c, byte service, byte function, ushort rpcId, Action<BinaryWriter> result)
	{
		Send(c, service, w => { w.Write(function); w.Write(rpcId); w.Write((byte)0); result(w); });
	}

	void Fail(Client c, byte service, byte function, ushort rpcId, string reason)
	{
		Send(c, service, w => { w.Write(function); w.Write(rpcId); w.Write((byte)255); w.Write(reason); });
	}

	void Event(IEnumerable<Client> to, byte service, byte function, Action<BinaryWriter> body)
	{
		foreach (Client c in to.ToArray())
			Send(c, service, w => { w.Write(function); body(w); });
	}

	// The player service's FriendOnlineStatus event.
	void FriendStatus(IEnumerable<Client> to, uint id, bool online) { Event(to, PlayerService, 10, w => { w.Write(id); w.Write(online); }); }

	IEnumerable<Client> Online(uint playerId) { return clients.Where(c => c.Player != null && c.Player.Id == playerId); }

	Player Find(uint id) { return id >= 1 && id <= players.Count ? players[(int)id - 1] : null; }

	Player Find(string name, byte source) { return players.FirstOrDefault(x => x.Name == name && x.Source == source); }

	static void WriteOptional(BinaryWriter w, string value) { Write.Optional(Write.String)(w, value); }

	void Handle(Client c, BinaryReader r)
	{
		byte service = r.ReadByte(), function = r.ReadByte();
		if (service == LoginService && function == 0)
			HandleLogin(c, r);
		else if (service == TimeService && function == 1)
			Reply(c, TimeService, 1, r.ReadUInt16(), w => w.Write(NowMillis));
		else if (service != PlayerService && service != RoomService)
			Console.WriteLine("Unknown function " + function + " of service " + service);
		else if (c.Player == null) {
			if ((service == PlayerService ? PlayerRpcs : RoomRpcs).Contains(function))
				Fail(c, service, function, r.ReadUInt16(), "Not logged in");
		} else if (service == PlayerService)
			HandlePlayer(c, c.Player, function, r);
		else
			HandleRoom(c, c.Player, function, r);
	}

	void HandleLogin(Client c, BinaryReader r)
	{
		ushort rpcId = r.ReadUInt16();
		string name = r.ReadString();
		byte source = r.ReadByte();
		r.ReadString(); // auth: nothing to check here
		if (name == string.Empty) {
			Send(c, LoginService, w => { w.Write((byte)0); w.Write(rpcId); w.Write((byte)1); w.Write("The name is empty"); });
			return;
		}
		Player p = Find(name, source);
		bool isNew = p == null;
		if (isNew) {
			p = new Player { Id = (uint)players.Count + 1, Name = name, Source = source };
			players.Add(p);
		}
		c.Player = p;
		Console.WriteLine("Login " + name + " (" + source + "): id " + p.Id + (isNew ? ", new" : ""));
		Reply(c, LoginService, 0, rpcId, w => { w.Write(p.Id); w.Write(isNew); });
		Event(new[] { c }, TimeService, 0, w => w.Write(NowMillis));
		foreach (uint friend in p.Friends)
			FriendStatus(new[] { c }, friend, Online(friend).Any());
		FriendStatus(clients.Where(x => x != c && x.Player != null && x.Player.Friends.Contains(p.Id)), p.Id, true);
	}

	void Drop(Client c)
	{
		clients.Remove(c);
		c.Tcp.Close();
		Player p = c.Player;
		if (p == null)
			return;
		Console.WriteLine("Drop " + p.Name + ": id " + p.Id);
		// The player leaves his rooms and goes offline with his last connection.
		if (Online(p.Id).Any())
			return;
		foreach (Room room in rooms.Values.Where(x => x.Players.ContainsKey(p.Id)).ToArray())
			Leave(room, p);
		FriendStatus(clients.Where(x => x.Player != null && x.Player.Friends.Contains(p.Id)), p.Id, false);
	}

	void HandlePlayer(Client c, Player me, byte function, BinaryReader r)
	{
		switch (function) {
			case 0: Reply(c, PlayerService, 0, r.ReadUInt16(), w => WriteData(w, me.Values)); break;
			case 1: {
				ushort rpcId = r.ReadUInt16();
				string value;
				me.Values.TryGetValue(r.ReadString(), out value);
				Reply(c, PlayerService, 1, rpcId, w => WriteOptional(w, value));
				break;
			}
			case 2: me.Values[r.ReadString()] = r.ReadString(); break;
			case 3: {
				ushort rpcId = r.ReadUInt16();
				string name = r.ReadString();
				byte source = r.ReadByte();
				Player p = Find(name, source);
				Reply(c, PlayerService, 3, rpcId, w => { w.Write(p != null); if (p != null) w.Write(p.Id); });
				break;
			}
			case 4: {
				ushort rpcId = r.ReadUInt16();
				Player p = Find(r.ReadUInt32());
				Reply(c, PlayerService, 4, rpcId, w => { w.Write(p != null); if (p != null) { w.Write(p.Name); w.Write(p.Source); } });
				break;
			}
			case 5: {
				ushort rpcId = r.ReadUInt16();
				Player p = Find(r.ReadUInt32());
				string key = r.ReadString(), value = null;
				if (p != null)
					p.Values.TryGetValue(key, out value);
				Reply(c, PlayerService, 5, rpcId, w => WriteOptional(w, value));
				break;
			}
			case 6: Reply(c, PlayerService, 6, r.ReadUInt16(), w => Write.List(Write.UInt)(w, me.Friends)); break;
			case 7: {
				uint friend = r.ReadUInt32();
				if (Find(friend) != null && friend != me.Id && !me.Friends.Contains(friend)) {
					me.Friends.Add(friend);
					FriendStatus(new[] { c }, friend, Online(friend).Any());
				}
				break;
			}
			case 8: me.Friends.Remove(r.ReadUInt32()); break;
			case 9: {
				List<uint> to = Read.List(Read.UInt)(r);
				string name = r.ReadString(), data = Read.Optional(Read.String)(r);
				Event(clients.Where(x => x.Player != null && to.Contains(x.Player.Id)), PlayerService, 11, w => { w.Write(me.Id); w.Write(name); WriteOptional(w, data); });
				break;
			}
			default: Console.WriteLine("Unknown function " + function + " of the player service"); break;
		}
	}

	IEnumerable<Client> Others(Room room, Player me) { return clients.Where(x => x.Player != null && x.Player != me && room.Players.ContainsKey(x.Player.Id)); }

	void Leave(Room room, Player p)
	{
		room.Players.Remove(p.Id);
		Event(Others(room, p), RoomService, 14, w => { w.Write(room.Id); w.Write(p.Id); });
		if (room.Players.Count == 0)
			rooms.Remove(room.Id);
	}

	void HandleRoom(Client c, Player me, byte function, BinaryReader r)
	{
		if (function == 2) {
			ushort createId = r.ReadUInt16();
			Room created = new Room { Id = ++lastRoomId, Name = r.ReadString() };
			rooms[created.Id] = created;
			Reply(c, RoomService, 2, createId, w => w.Write(created.Id));
			return;
		}
		if (function == 4) {
			List<Room> list = rooms.Values.ToList();
			Reply(c, RoomService, 4, r.ReadUInt16(), w => {
				w.Write(list.Count);
				foreach (Room x in list) {
					new BitField(new[] { true, true, true, true }).Write(w);
					w.Write(x.Id); w.Write(x.Name); w.Write((byte)x.Players.Count); w.Write(x.Locked);
				}
			});
			return;
		}
		bool isRpc = RoomRpcs.Contains(function);
		ushort rpcId = isRpc ? r.ReadUInt16() : (ushort)0;
		uint roomId = r.ReadUInt32();
		Room room;
		if (!rooms.TryGetValue(roomId, out room)) {
			if (isRpc)
				Fail(c, RoomService, function, rpcId, "Room " + roomId + " does not exist");
			return;
		}
		bool member = room.Players.ContainsKey(me.Id);
		switch (function) {
			case 0:
				if (room.Locked && !member) {
					Reply(c, RoomService, 0, rpcId, w => { w.Write(false); WriteOptional(w, "The room is locked"); });
					break;
				}
				Reply(c, RoomService, 0, rpcId, w => { w.Write(true); WriteOptional(w, null); });
				if (!member) {
					room.Players[me.Id] = new Dictionary<string, string>();
					Event(Others(room, me), RoomService, 13, w => { w.Write(room.Id); w.Write(me.Id); });
				}
				break;
			case 1: if (member) Leave(room, me); break;
			case 3: room.Locked = r.ReadBoolean(); break;
			case 5: Reply(c, RoomService, 5, rpcId, w => WriteData(w, room.Values)); break;
			case 6: {
				string value;
				room.Values.TryGetValue(r.ReadString(), out value);
				Reply(c, RoomService, 6, rpcId, w => WriteOptional(w, value));
				break;
			}
			case 7: {
				string key = r.ReadString(), value = r.ReadString();
				room.Values[key] = value;
				Dictionary<string, string> update = new Dictionary<string, string> { { key, value } };
				Event(Others(room, me), RoomService, 11, w => { w.Write(room.Id); WriteData(w, update); });
				break;
			}
			case 8: Reply(c, RoomService, 8, rpcId, w => Write.Dict(Write.UInt, WriteData)(w, room.Players)); break;
			case 9: {
				string key = r.ReadString(), value = r.ReadString();
				if (!member)
					break;
				room.Players[me.Id][key] = value;
				Dictionary<string, string> update = new Dictionary<string, string> { { key, value } };
				Event(Others(room, me), RoomService, 12, w => { w.Write(room.Id); w.Write(me.Id); WriteData(w, update); });
				break;
			}
			case 10: {
				string name = r.ReadString(), data = Read.Optional(Read.String)(r);
				if (member)
					Event(Others(room, me), RoomService, 15, w => { w.Write(room.Id); w.Write(me.Id); w.Write(name); WriteOptional(w, data); });
				break;
			}
			default: Console.WriteLine("Unknown function " + function + " of the room service"); break;
		}
	}
}
