/*
 * Implements the client side of a room protocol. Each public call writes a function id byte into
 * the sender's buffer and then sends it; request-reply calls also write the id of a newly created
 * rpc. _Recv routes incoming messages by function id to the Recv_ handlers. Replies to calls 0, 2,
 * 4, 5, 6 and 8 come back under the same function id and resolve the matching Rpc_ object through
 * _FindRpc. Ids 11 to 15 are server-pushed events forwarded to Listener, and calls 1, 3, 7, 9 and
 * 10 send without creating an rpc. The Rpc_ classes store each reply's result and mark it Ready
 * for callers polling through IRpc.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Igor;


namespace Protocol
{
public class ServiceRoom : Service, IServiceRoom
{
   
   public ServiceRoom(byte serviceId, ISender sender) : base(serviceId, sender) { 
	}

	/// <summary>
	/// Receives the pushed events 11 to 15; while it is null, those events go to _UnhandledRecv
	/// with the event's name instead.
	/// </summary>
	public IServiceRoomListener Listener { get; set;}

	/// <summary>
	/// Request frame: function id 0, the new rpc's id, then roomId. The returned rpc stays not
	/// Ready until Recv_JoinRoom resolves it by that id.
	/// </summary>
	public IRpc_JoinRoom JoinRoom(uint roomId) {
		// The rpc is created before the frame is begun so that its id can be written into the
		// frame.
		var rpc = _CreateRpc<Rpc_JoinRoom>();
		var _writer = _BeginSend();
		_writer.Write((byte)0);
		_writer.Write(rpc._Id);
		Write.UInt(_writer, roomId);
		_Send();
		return rpc;
	}
	
	void Recv_JoinRoom(BinaryReader r) {
		// Reply layout is the rpc id, then a status byte. Status 0 carries the success payload and
		// 255 carries a failure reason. Any other status is ignored and leaves the rpc unresolved.
		var rpcId = r.ReadUInt16();
		var status = r.ReadByte();
		switch(status) {
			case 0:
			{
				// A status-0 reply can still report a refused join: isSuccess carries the outcome,
				// and failReason is read as optional, so it may be absent.
				var isSuccess = Read.Bool(r);
				var failReason = Read.Optional(Read.String)(r);
				_FindRpc<Rpc_JoinRoom>(rpcId)._Success(isSuccess, failReason);
				break;
			}
			case 255:
			{
				var reason = r.ReadString();
				// Failures resolve through the non-generic _FindRpc, since _Fail needs no typed
				// result; the remote reason is wrapped in UnknownRemoteException.
				_FindRpc(rpcId)._Fail(new UnknownRemoteException(reason));
				break;
			}
		}
	}
	
	/// <summary>
	/// Function id 1 writes no rpc id, so nothing tracks a reply, and _Recv has no case for id 1.
	/// </summary>
	public void LeaveRoom(uint roomId) {
		var _writer = _BeginSend();
		_writer.Write((byte)1);
		Write.UInt(_writer, roomId);
		_Send();
	}
	
	/// <summary>
	/// Function id 2. A null roomName throws ArgumentNullException instead of being written, and
	/// the new room's id arrives later in Recv_CreateRoom.
	/// </summary>
	public IRpc_CreateRoom CreateRoom(string roomName) {
		var rpc = _CreateRpc<Rpc_CreateRoom>();
		var _writer = _BeginSend();
		_writer.Write((byte)2);
		_writer.Write(rpc._Id);
		if (roomName == null) {
			throw new ArgumentNullException("roomName"); 
		} else {
			Write.String(_writer, roomName);
		}
		_Send();
		return rpc;
	}
	
	void Recv_CreateRoom(BinaryReader r) {
		// Same reply layout as Recv_JoinRoom; status 0 carries only the created room's id.
		var rpcId = r.ReadUInt16();
		var status = r.ReadByte();
		switch(status) {
			case 0:
			{
				var roomId = Read.UInt(r);
				_FindRpc<Rpc_CreateRoom>(rpcId)._Success(roomId);
				break;
			}
			case 255:
			{
				var reason = r.ReadString();
				_FindRpc(rpcId)._Fail(new UnknownRemoteException(reason));
				break;
			}
		}
	}
	
	/// <summary>
	/// Function id 3 carries roomId and the isLock flag; no reply is expected.
	/// </summary>
	public void LockRoom(uint roomId, bool isLock) {
		var _writer = _BeginSend();
		_writer.Write((byte)3);
		Write.UInt(_writer, roomId);
		Write.Bool(_writer, isLock);
		_Send();
	}
	
	/// <summary>
	/// Function id 4 carries only the rpc id, since the request takes no arguments.
	/// </summary>
	public IRpc_GetRoomList GetRoomList() {
		var rpc = _CreateRpc<Rpc_GetRoomList>();
		var _writer = _BeginSend();
		_writer.Write((byte)4);
		_writer.Write(rpc._Id);
		_Send();
		return rpc;
	}
	
	void Recv_GetRoomList(BinaryReader r) {
		var rpcId = r.ReadUInt16();
		var status = r.ReadByte();
		switch(status) {
			case 0:
			{
				// A status-0 reply carries a list of RoomInfo values, stored on the rpc as Rooms.
				var rooms = Read.List(Read.Readable<RoomInfo>)(r);
				_FindRpc<Rpc_GetRoomList>(rpcId)._Success(rooms);
				break;
			}
			case 255:
			{
				var reason = r.ReadString();
				_FindRpc(rpcId)._Fail(new UnknownRemoteException(reason));
				break;
			}
		}
	}
	
	/// <summary>
	/// Function id 5 asks for a room's whole string-to-string data map, whereas GetValue asks for
	/// one key.
	/// </summary>
	public IRpc_GetData GetData(uint roomId) {
		var rpc = _CreateRpc<Rpc_GetData>();
		var _writer = _BeginSend();
		_writer.Write((byte)5);
		_writer.Write(rpc._Id);
		Write.UInt(_writer, roomId);
		_Send();
		return rpc;
	}
	
	void Recv_GetData(BinaryReader r) {
		var rpcId = r.ReadUInt16();
		var status = r.ReadByte();
		switch(status) {
			case 0:
			{
				var data = Read.Dict(Read.String, Read.String)(r);
				_FindRpc<Rpc_GetData>(rpcId)._Success(data);
				break;
			}
			case 255:
			{
				var reason = r.ReadString();
				_FindRpc(rpcId)._Fail(new UnknownRemoteException(reason));
				break;
			}
		}
	}
	
	/// <summary>
	/// Function id 6 carries roomId and then key; a null key throws ArgumentNullException.
	/// </summary>
	public IRpc_GetValue GetValue(uint roomId, string key) {
		var rpc = _CreateRpc<Rpc_GetValue>();
		var _writer = _BeginSend();
		_writer.Write((byte)6);
		_writer.Write(rpc._Id);
		Write.UInt(_writer, roomId);
		if (key == null) {
			throw new ArgumentNullException("key"); 
		} else {
			Write.String(_writer, key);
		}
		_Send();
		return rpc;
	}
	
	void Recv_GetValue(BinaryReader r) {
		var rpcId = r.ReadUInt16();
		var status = r.ReadByte();
		switch(status) {
			case 0:
			{
				// Value is read as optional, so a successful reply may carry no value at all.
				var value = Read.Optional(Read.String)(r);
				_FindRpc<Rpc_GetValue>(rpcId)._Success(value);
				break;
			}
			case 255:
			{
				var reason = r.ReadString();
				_FindRpc(rpcId)._Fail(new UnknownRemoteException(reason));
				break;
			}
		}
	}
	
	/// <summary>
	/// Function id 7 sets one room value. Both key and value are required, unlike RoomMessage's
	/// optional data, and no reply is expected.
	/// </summary>
	public void SetValue(uint roomId, string key, string value) {
		var _writer = _BeginSend();
		_writer.Write((byte)7);
		Write.UInt(_writer, roomId);
		if (key == null) {
			throw new ArgumentNullException("key"); 
		} else {
			Write.String(_writer, key);
		}
		if (value == null) {
			throw new ArgumentNullException("value"); 
		} else {
			Write.String(_writer, value);
		}
		_Send();
	}
	
	/// <summary>
	/// Function id 8. The reply is a map keyed by a UInt, and each of its values is a
	/// string-to-string map.
	/// </summary>
	public IRpc_GetPlayers GetPlayers(uint roomId) {
		var rpc = _CreateRpc<Rpc_GetPlayers>();
		var _writer = _BeginSend();
		_writer.Write((byte)8);
		_writer.Write(rpc._Id);
		Write.UInt(_writer, roomId);
		_Send();
		return rpc;
	}
	
	void Recv_GetPlayers(BinaryReader r) {
		var rpcId = r.ReadUInt16();
		var status = r.ReadByte();
		switch(status) {
			case 0:
			{
				var players = Read.Dict(Read.UInt, Read.Dict(Read.String, Read.String))(r);
				_FindRpc<Rpc_GetPlayers>(rpcId)._Success(players);
				break;
			}
			case 255:
			{
				var reason = r.ReadString();
				_FindRpc(rpcId)._Fail(new UnknownRemoteException(reason));
				break;
			}
		}
	}
	
	/// <summary>
	/// Function id 9 has the same layout as SetValue (roomId, key, value) and differs from it only
	/// in the function id byte.
	/// </summary>
	public void SetPlayerValue(uint roomId, string key, string value) {
		var _writer = _BeginSend();
		_writer.Write((byte)9);
		Write.UInt(_writer, roomId);
		if (key == null) {
			throw new ArgumentNullException("key"); 
		} else {
			Write.String(_writer, key);
		}
		if (value == null) {
			throw new ArgumentNullException("value"); 
		} else {
			Write.String(_writer, value);
		}
		_Send();
	}
	
	/// <summary>
	/// Function id 10. messageName is required, while messageData goes through Write.Optional, so
	/// null is allowed for it.
	/// </summary>
	public void RoomMessage(uint roomId, string messageName, string messageData) {
		var _writer = _BeginSend();
		_writer.Write((byte)10);
		Write.UInt(_writer, roomId);
		if (messageName == null) {
			throw new ArgumentNullException("messageName"); 
		} else {
			Write.String(_writer, messageName);
		}
		Write.Optional(Write.String)(_writer, messageData);
		_Send();
	}
	
	
	/// <summary>
	/// Pushed event 11. Fields are read before the Listener check, so the payload is consumed from
	/// r whether or not a listener is set.
	/// </summary>
	void Recv_UpdateRoomData(BinaryReader r) {
		var roomId = Read.UInt(r);
		var data = Read.Dict(Read.String, Read.String)(r);
		if (Listener != null) {
			Listener.UpdateRoomData(roomId, data);
		} else { 
			_UnhandledRecv("UpdateRoomData");
		}
	}
	
	/// <summary>
	/// Pushed event 12 carries roomId, playerConnId and then a string-to-string data map.
	/// </summary>
	void Recv_UpdatePlayerData(BinaryReader r) {
		var roomId = Read.UInt(r);
		var playerConnId = Read.UInt(r);
		var data = Read.Dict(Read.String, Read.String)(r);
		if (Listener != null) {
			Listener.UpdatePlayerData(roomId, playerConnId, data);
		} else { 
			_UnhandledRecv("UpdatePlayerData");
		}
	}
	
	/// <summary>
	/// Pushed event 13 carries only roomId and playerConnId.
	/// </summary>
	void Recv_PlayerJoin(BinaryReader r) {
		var roomId = Read.UInt(r);
		var playerConnId = Read.UInt(r);
		if (Listener != null) {
			Listener.PlayerJoin(roomId, playerConnId);
		} else { 
			_UnhandledRecv("PlayerJoin");
		}
	}
	
	/// <summary>
	/// Pushed event 14 has the same layout as event 13.
	/// </summary>
	void Recv_PlayerLeave(BinaryReader r) {
		var roomId = Read.UInt(r);
		var playerConnId = Read.UInt(r);
		if (Listener != null) {
			Listener.PlayerLeave(roomId, playerConnId);
		} else { 
			_UnhandledRecv("PlayerLeave");
		}
	}
	
	/// <summary>
	/// Event 15 mirrors the outgoing RoomMessage, with a playerConnId added after roomId and an
	/// optional messageData.
	/// </summary>
	void Recv_RoomMessage(BinaryReader r) {
		var roomId = Read.UInt(r);
		var playerConnId = Read.UInt(r);
		var messageName = Read.String(r);
		var messageData = Read.Optional(Read.String)(r);
		if (Listener != null) {
			Listener.RoomMessage(roomId, playerConnId, messageName, messageData);
		} else { 
			_UnhandledRecv("RoomMessage");
		}
	}
	/// <summary>
	/// Entry point for every incoming message of this service: the first byte selects the handler,
	/// which reads the rest. Ids 1, 3, 7, 9 and 10 are send-only, so receiving one of them, or any
	/// other unlisted id, throws UnknownServiceFunctionException.
	/// </summary>
	public override void _Recv(BinaryReader r) {
		var functionId = r.ReadByte();
		switch(functionId) {
			case 0: Recv_JoinRoom(r); break;
			case 2: Recv_CreateRoom(r); break;
			case 4: Recv_GetRoomList(r); break;
			case 5: Recv_GetData(r); break;
			case 6: Recv_GetValue(r); break;
			case 8: Recv_GetPlayers(r); break;
			case 11: Recv_UpdateRoomData(r); break;
			case 12: Recv_UpdatePlayerData(r); break;
			case 13: Recv_PlayerJoin(r); break;
			case 14: Recv_PlayerLeave(r); break;
			case 15: Recv_RoomMessage(r); break;
			default: throw new UnknownServiceFunctionException(functionId); 
		}
	}

	
	/// <summary>
	/// Result holder for JoinRoom; its explicit IRpc members forward to the base Rpc's Wait, Check
	/// and Ready.
	/// </summary>
	public class Rpc_JoinRoom 
		: Rpc
		, IRpc
		, IRpc_JoinRoom {

		public bool IsSuccess { get; private set; }
		public string FailReason { get; private set; }

		/// <summary>
		/// Stores the results before setting Ready, so a caller polling Ready finds them already
		/// filled in.
		/// </summary>
		public void _Success(bool isSuccess, string failReason) {
		this.IsSuccess = isSuccess;
		this.FailReason = failReason;
			Ready = true;
		}

		IEnumerator IRpc.Wait()
		{
			return Wait();
		}
		void IRpc.Check()
		{
			Check();
		}
		bool IRpc.Ready
		{
			get { return Ready; }
		}
	}

	/// <summary>
	/// Result holder for CreateRoom, built the same way as Rpc_JoinRoom.
	/// </summary>
	public class Rpc_CreateRoom 
		: Rpc
		, IRpc
		, IRpc_CreateRoom {

		public uint RoomId { get; private set; }

		public void _Success(uint roomId) {
			this.RoomId = roomId;
			Ready = true;
		}

		IEnumerator IRpc.Wait()
		{
			return Wait();
		}
		void IRpc.Check()
		{
			Check();
		}
		bool IRpc.Ready
		{
			get { return Ready; }
		}
	}

	/// <summary>
	/// Result holder for GetRoomList; Rooms stays null until a status-0 reply arrives.
	/// </summary>
	public class Rpc_GetRoomList 
		: Rpc
		, IRpc
		, IRpc_GetRoomList {

		public List<RoomInfo> Rooms { get; private set; }

		public void _Success(List<RoomInfo> rooms) {
			this.Rooms = rooms;
			Ready = true;
		}

		IEnumerator IRpc.Wait()
		{
			return Wait();
		}
		void IRpc.Check()
		{
			Check();
		}
		bool IRpc.Ready
		{
			get { return Ready; }
		}
	}

	/// <summary>
	/// Result holder for GetData; Data stays null until a status-0 reply arrives.
	/// </summary>
	public class Rpc_GetData 
		: Rpc
		, IRpc
		, IRpc_GetData {

		public Dictionary<string, string> Data { get; private set; }

		public void _Success(Dictionary<string, string> data) {
			this.Data = data;
			Ready = true;
		}

		IEnumerator IRpc.Wait()
		{
			return Wait();
		}
		void IRpc.Check()
		{
			Check();
		}
		bool IRpc.Ready
		{
			get { return Ready; }
		}
	}

	/// <summary>
	/// Result holder for GetValue; Value may remain null even after success, since the reply field
	/// is optional.
	/// </summary>
	public class Rpc_GetValue 
		: Rpc
		, IRpc
		, IRpc_GetValue {

		public string Value { get; private set; }

		public void _Success(string value) {
			this.Value = value;
			Ready = true;
		}

		IEnumerator IRpc.Wait()
		{
			return Wait();
		}
		void IRpc.Check()
		{
			Check();
		}
		bool IRpc.Ready
		{
			get { return Ready; }
		}
	}

	/// <summary>
	/// Result holder for GetPlayers, holding the nested map read in Recv_GetPlayers.
	/// </summary>
	public class Rpc_GetPlayers 
		: Rpc
		, IRpc
		, IRpc_GetPlayers {

		public Dictionary<UInt32, Dictionary<string, string>> Players { get; private set; }

		public void _Success(Dictionary<UInt32, Dictionary<string, string>> players) {
			this.Players = players;
			Ready = true;
		}

		IEnumerator IRpc.Wait()
		{
			return Wait();
		}
		void IRpc.Check()
		{
			Check();
		}
		bool IRpc.Ready
		{
			get { return Ready; }
		}
	}

	/// <summary>
	/// Read-only views of each rpc's result, returned by the request methods so that callers see
	/// only the result getters.
	/// </summary>
	public interface IRpc_JoinRoom : IRpc {
		bool IsSuccess { get; }
		string FailReason { get; }
	}

	public interface IRpc_CreateRoom : IRpc {
		uint RoomId { get; }
	}

	public interface IRpc_GetRoomList : IRpc {
		List<RoomInfo> Rooms { get; }
	}

	public interface IRpc_GetData : IRpc {
		Dictionary<string, string> Data { get; }
	}

	public interface IRpc_GetValue : IRpc {
		string Value { get; }
	}

	public interface IRpc_GetPlayers : IRpc {
		Dictionary<UInt32, Dictionary<string, string>> Players { get; }
	}


}


} // namespace
