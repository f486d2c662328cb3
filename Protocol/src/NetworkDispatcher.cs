using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Igor;
using Protocol;

/// <summary>
/// The connection to the game server. A frame is an Int32 length of what follows, the service id
/// byte and the service's bytes. Frames are read on a background thread and handed to the
/// services in Update, so every reply and event is handled on the player loop.
/// </summary>
public class NetworkDispatcher : Singleton<INetworkDispatcher>, INetworkDispatcher, ISender
{
	const double ConnectTimeoutSeconds = 10;

	class Connection
	{
		public TcpClient Tcp;
		public NetworkStream Stream;
		public readonly ConcurrentQueue<byte[]> Frames = new ConcurrentQueue<byte[]>();
		public volatile bool Lost;
	}

	Connection connection;
	Service[] services;
	ServerTime serverTime;

	public bool LoggedIn { get; internal set; }

	public IServiceLogin ServiceLogin { get; private set; }
	public IServicePlayer ServicePlayer { get; private set; }
	public IServiceRoom ServiceRoom { get; private set; }
	public IServiceTime ServiceTime { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		ServiceLogin login = new ServiceLogin(0, this);
		ServicePlayer player = new ServicePlayer(1, this);
		ServiceRoom room = new ServiceRoom(2, this);
		ServiceTime time = new ServiceTime(3, this);
		services = new Service[] { login, player, room, time };
		ServiceLogin = login;
		ServicePlayer = player;
		ServiceRoom = room;
		ServiceTime = time;
	}

	/// <summary>
	/// Replaces any connection by a new one, then calls done with null, or with "ConnectionRefused"
	/// when nothing listens there and "NoInternet" when the host can't be reached.
	/// </summary>
	public IEnumerator Connect(string host, int port, Action<string> done)
	{
		Close();
		TcpClient tcp = new TcpClient();
		Task connecting = tcp.ConnectAsync(host, port);
		Stopwatch watch = Stopwatch.StartNew();
		do
			yield return null;
		while (!connecting.IsCompleted && watch.Elapsed.TotalSeconds < ConnectTimeoutSeconds);
		if (connecting.Status != TaskStatus.RanToCompletion) {
			SocketException refused = connecting.Exception == null ? null : connecting.Exception.GetBaseException() as SocketException;
			tcp.Close();
			done(refused != null && refused.SocketErrorCode == SocketError.ConnectionRefused ? "ConnectionRefused" : "NoInternet");
			yield break;
		}
		Connection c = new Connection { Tcp = tcp, Stream = tcp.GetStream() };
		connection = c;
		// The server pushes SetOrigin right after a successful login, so ServerTime listens from now.
		serverTime = gameObject.AddComponent<ServerTime>();
		ServiceTime.Listener = serverTime;
		new Thread(() => Receive(c)) { IsBackground = true }.Start();
		done(null);
	}

	/// <summary>
	/// Ends the connection without calling the disconnect handler.
	/// </summary>
	public void Close()
	{
		LoggedIn = false;
		if (connection == null)
			return;
		connection.Tcp.Close();
		connection = null;
		Destroy(serverTime);
		serverTime = null;
	}

	void Receive(Connection c)
	{
		try {
			BinaryReader r = new BinaryReader(c.Stream);
			while (true) {
				int length = r.ReadInt32();
				byte[] frame = r.ReadBytes(length);
				if (frame.Length < length)
					break;
				c.Frames.Enqueue(frame);
			}
		} catch (IOException) {
		} catch (ObjectDisposedException) {
		}
		c.Lost = true;
	}

	public void Send(byte serviceId, byte[] data)
	{
		if (connection == null) {
			UnityEngine.Debug.LogWarning("Not connected to the game server: a call to service " + serviceId + " is dropped");
			return;
		}
		byte[] frame = new byte[5 + data.Length];
		BinaryPrimitives.WriteInt32LittleEndian(frame, 1 + data.Length);
		frame[4] = serviceId;
		data.CopyTo(frame, 5);
		try {
			connection.Stream.Write(frame, 0, frame.Length);
		} catch (IOException) {
			connection.Lost = true;
		}
	}

	void Update()
	{
		Connection c = connection;
		byte[] frame;
		while (c != null && connection == c && c.Frames.TryDequeue(out frame)) {
			try {
				if (frame[0] >= services.Length)
					throw new InvalidDataException("Unknown service " + frame[0]);
				services[frame[0]]._Recv(new BinaryReader(new MemoryStream(frame, 1, frame.Length - 1)));
			} catch (Exception e) {
				UnityEngine.Debug.LogException(e);
			}
		}
		if (c != null && connection == c && c.Lost && c.Frames.IsEmpty) {
			Close();
			ServerLogin.Disconnected();
		}
	}

	protected override void Shutdown()
	{
		Close();
	}
}
